// Stand-in for the game engine (UnityEngine): the frame loop, scene loading, time, input,
// screen, preferences and log. Host is the stand-in's own part, for the program or test that
// plays the engine: it runs frames and says what the device does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine {

	public static class Host {

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
		}

		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		static int nextDown = -1;
		static int nextUp = -1;
		static int frameCount;

		public static List<string> openedUrls = new List<string>();
		public static bool quitting;

		public static void RegisterScene(string sceneName, Action build){
			scenes[sceneName] = build;
		}

		/// <summary>
		/// Only one button can be pending down and one up per frame; a second call replaces the
		/// first. Unity, by contrast, tracks every button separately.
		/// </summary>
		public static void MouseDown(int button){
			nextDown = button;
		}

		public static void MouseUp(int button){
			nextUp = button;
		}

		public static void Frame(float deltaTime){
			frameCount++;
			Time.deltaTime = deltaTime;
			// In Unity realtimeSinceStartup follows the wall clock. Here it advances only by each
			// frame's given deltaTime.
			Time.realtimeSinceStartup += deltaTime;
			Input.down = nextDown;
			Input.up = nextUp;
			nextDown = nextUp = -1;
			foreach(AsyncOperation load in loads.Where(l => l.allowSceneActivation).ToArray()){
				Activate(load);
			}
			foreach(MonoBehaviour behaviour in Live()){
				if(behaviour.live && !behaviour.started){
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			Send("Update", null);
			foreach(Routine routine in routines.Where(r => r.frame < frameCount).ToArray()){
				Step(routine);
			}
			Send("LateUpdate", null);
			Input.down = Input.up = -1;
		}

		// What the device sends when the app goes to the background (true) or comes back.
		public static void Pause(bool pause){
			Send("OnApplicationPause", pause);
		}

		public static void Reset(){
			foreach(GameObject gameObject in GameObject.all.ToArray()){
				Object.Destroy(gameObject);
			}
			routines.Clear();
			scenes.Clear();
			loads.Clear();
			openedUrls.Clear();
			quitting = false;
			nextDown = nextUp = -1;
			Time.deltaTime = Time.realtimeSinceStartup = 0;
			Screen.width = 480;
			Screen.height = 800;
			Application.loadedLevelName = null;
			PlayerPrefs.values = null;
			Cross.Android.UserData.Reset();
			Cross.Android.Notification.pending.Clear();
			Cross.Android.BillingStore.paidPrice = null;
		}

		static void Activate(AsyncOperation load){
			foreach(GameObject gameObject in GameObject.all.Where(g => ReferenceEquals(g.transform.parent, null) && !g.keep).ToArray()){
				Object.Destroy(gameObject);
			}
			Application.loadedLevelName = load.sceneName;
			Action build;
			if(scenes.TryGetValue(load.sceneName, out build)){
				build();
			}
			loads.Remove(load);
			load.isDone = true;
		}

		static MonoBehaviour[] Live(){
			return GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live).ToArray();
		}

		internal static void Send(string methodName, object value){
			foreach(MonoBehaviour behaviour in Live()){
				if(behaviour.live && (behaviour.started || methodName.StartsWith("OnApplication"))){
					Call(behaviour, methodName, value);
				}
			}
		}

		// Awake and OnEnable when a behaviour's object becomes active, OnDisable when it stops being so.
		internal static void Refresh(GameObject gameObject){
			foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()){
				bool live = !behaviour.destroyed && gameObject.activeInHierarchy;
				if(live && !behaviour.live){
					if(!behaviour.awoken){
						behaviour.awoken = true;
						Call(behaviour, "Awake", null);
						if(behaviour.destroyed || !gameObject.activeInHierarchy){
							continue;
						}
					}
					behaviour.live = true;
					Call(behaviour, "OnEnable", null);
				}
				else if(!live && behaviour.live){
					behaviour.live = false;
					Call(behaviour, "OnDisable", null);
				}
			}
			foreach(Transform child in gameObject.transform.children.ToArray()){
				Refresh(child.gameObject);
			}
		}

		internal static void Retire(Component component){
			MonoBehaviour behaviour = component as MonoBehaviour;
			if(!ReferenceEquals(behaviour, null) && behaviour.live){
				behaviour.live = false;
				Call(behaviour, "OnDisable", null);
			}
			component.destroyed = true;
		}

		// Runs the method of that name, private ones included; false when the behaviour has none.
		internal static bool Call(MonoBehaviour behaviour, string methodName, object value){
			for(Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType){
				MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if(method == null){
					continue;
				}
				try {
					method.Invoke(behaviour, method.GetParameters().Length == 1 ? new object[]{ value } : null);
				}
				catch(TargetInvocationException e){
					Debug.LogError(e.InnerException);
				}
				return true;
			}
			return false;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps){
			Routine routine = new Routine{ owner = owner, steps = steps, frame = frameCount };
			if(steps.MoveNext()){
				routines.Add(routine);
			}
		}

		// A yielded WWW or AsyncOperation waits until it is done; anything else waits one frame. A
		// routine started in a frame goes on in the next one.
		static void Step(Routine routine){
			if(!routine.owner.live){
				routines.Remove(routine);
				return;
			}
			object wait = routine.steps.Current;
			if(wait is WWW && !((WWW)wait).isDone || wait is AsyncOperation && !((AsyncOperation)wait).isDone){
				return;
			}
			if(!routine.steps.MoveNext()){
				routines.Remove(routine);
			}
		}
	}

	public class AsyncOperation {

		internal string sceneName;

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
	}

	public static class Application {

		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// Unity gives a fixed folder per app. This stub takes the folder from
		/// PERSISTENT_DATA_PATH, falls back to a shared temp folder, and creates it on every read.
		/// </summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if(string.IsNullOrEmpty(path)){
					path = Path.Combine(Path.GetTempPath(), "game-persistent-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Nothing loads in the background as in Unity. The load waits in Host.loads and activates
		/// at the start of the next Host.Frame when allowSceneActivation is true.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string sceneName){
			AsyncOperation load = new AsyncOperation{ sceneName = sceneName };
			Host.loads.Add(load);
			return load;
		}

		/// <summary>
		/// No browser opens, unlike Unity. The URL is only printed and kept in Host.openedUrls.
		/// </summary>
		public static void OpenURL(string url){
			Console.WriteLine("OpenURL " + url);
			Host.openedUrls.Add(url);
		}

		/// <summary>
		/// Unlike a Unity player, nothing shuts down: the process keeps running, and only
		/// Host.quitting records the call.
		/// </summary>
		public static void Quit(){
			Host.Send("OnApplicationQuit", null);
			Host.quitting = true;
		}
	}

	// Kept in memory; Save writes them to a file that the next start reads.
	public static class PlayerPrefs {

		internal static Dictionary<string, object> values;

		static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Values {
			get {
				if(values == null){
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				}
				return values;
			}
		}

		public static bool HasKey(string key){
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key){
			object value;
			// A stored string is converted here, so "5" gives 5 and a non-number throws. Unity
			// instead returns 0 for a key of another type.
			return Values.TryGetValue(key, out value) ? Convert.ToInt32(value) : 0;
		}

		public static void SetInt(string key, int value){
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue){
			object value;
			return Values.TryGetValue(key, out value) ? value.ToString() : defaultValue;
		}

		public static void SetString(string key, string value){
			Values[key] = value;
		}

		public static void Save(){
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}
	}

	public static class Time {

		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Input {

		internal static int down = -1;
		internal static int up = -1;

		public static bool GetMouseButtonDown(int button){
			return down == button;
		}

		public static bool GetMouseButtonUp(int button){
			return up == button;
		}
	}

	public static class Screen {

		/// <summary>
		/// Unity's Screen.width and height are read-only. Here a test can set them.
		/// </summary>
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
	}

	public static class Debug {

		public static void Log(object message){
			Console.WriteLine(message);
		}

		public static void LogError(object message){
			Console.Error.WriteLine(message);
		}
	}
}
