namespace ObveZa.Basic {
  /// <summary>
  /// Destroys an object, doing nothing for null.
  /// </summary>
  public static class GameObject {
    public static void Destroy(UnityEngine.GameObject gameObject) {
      if (gameObject != null) {
        UnityEngine.Object.Destroy(gameObject);
      }
    }
  }
}
