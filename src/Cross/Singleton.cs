using UnityEngine;

namespace Cross {
  /// <summary>
  /// The one T in the scene, made on a new object that outlives scene loads where there is none.
  /// </summary>
  public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    static T instance;

    public static T Instance {
      get {
        if (instance == null) {
          T[] found = FindObjectsOfTypeIncludingAssets(typeof(T)) as T[];
          if (found.Length > 0) {
            instance = found[0];
          } else {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
            DontDestroyOnLoad(instance.gameObject);
          }
        }
        return instance;
      }
    }
  }
}
