namespace Cross.Android {
  /// <summary>
  /// The object that holds the Android-side components, such as the back button.
  /// </summary>
  public class AndroidManager : Singleton<AndroidManager> {
  }

  /// <summary>
  /// The device's back button.
  /// </summary>
  public class AndroidBackButton : UnityEngine.MonoBehaviour {
  }
}
