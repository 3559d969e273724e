namespace Cross {
  /// <summary>
  /// The web request under the name the billing code uses; ObveZa's JsonOperation does the work.
  /// </summary>
  public class JsonOperation : ObveZa.MonoBehaviour.WWW.Json.JsonOperation {
    public JsonOperation(string url, params string[] keyValues) : base(url, keyValues) {}
  }
}
