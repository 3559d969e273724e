// The start: plays the engine's part. It serves example/data from the game server stand-in,
// builds the first scene as the engine would load it, runs frames until the title is loaded,
// sends the device's pause and quits, then prints what happened.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

class Program {

	static void Main(){

		if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"))){
			// Program.cs sets PERSISTENT_DATA_PATH only when it is empty, using a new random temp
			// folder. Application.persistentDataPath reads this variable, so the run finds no
			// SaveData.json or PlayerPrefs.json from an earlier run and starts from the class
			// defaults.
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N")));
		}
		// The server answers from the data folder beside the program. Leaving the using block
		// disposes the server, which closes its listener, so every request has to happen inside
		// the block.
		using(GameServer server = new GameServer(Path.Combine(AppContext.BaseDirectory, "data"))){
			// The server's origin, with the free port it picked, is set before any scene is built
			// or any frame runs.
			Environment.SetEnvironmentVariable("GAME_SERVER", server.Origin);
			// "Title" is never built here directly. Host.Activate calls BuildTitle when a load of
			// "Title" activates, after destroying every root object that is not kept.
			Host.RegisterScene("Title", BuildTitle);
			MainManager main = BuildFirstScene();

			// The loop runs at most 200 frames of 0.1 s, which is 20 s of game time. It stops
			// early once Title is the loaded scene and the advertisement flag is set. Everything
			// after the loop runs either way, so a timeout still prints results.
			for(int frame = 0; frame < 200 && !(Application.loadedLevelName == "Title" && main.loadAdvertisementSuccessFlag); frame++){
				Host.Frame(0.1f);
			}
			Host.Frame(0.1f);
			// Pause(true) sends OnApplicationPause to every live behaviour, started or not. The
			// two frames that follow let anything it starts run, because a coroutine started in a
			// frame only continues in the next one.
			Host.Pause(true);
			Host.Frame(0.1f);
			Host.Frame(0.1f);
			Application.Quit();

			// Each name is the last path segment of a request, listed in the order the server
			// received it.
			Console.WriteLine("requests: " + string.Join(", ", server.Requests.Select(r => r.Name)));
			Console.WriteLine("loaded scene: " + Application.loadedLevelName);
			Console.WriteLine("moreUrl: " + main.moreUrl);
			Console.WriteLine("saved user_id: " + SaveData.instance.data.user_id + ", deviceId: " + SaveData.instance.data.deviceId);
			if(main.informationDialog.openFlag){
				Console.WriteLine("dialog: " + main.informationDialogTitle.text + " / " + main.informationDialog.text);
			}
			foreach(Cross.Android.Notification.Parameter p in Cross.Android.Notification.pending.Values){
				Console.WriteLine("notification: " + p.title + " / " + p.text + " in " + p.when + " ms");
			}
			if(Cross.Android.Notification.pending.Count == 0){
				Console.WriteLine("notification: none (life is full)");
			}
			Console.WriteLine("quit: " + Host.quitting);
		}
	}

	/// <summary>
	/// The child is parented before the component is added, so the component sees its place in the
	/// hierarchy from the start.
	/// </summary>
	static T Child<T>(GameObject parent, string name) where T : Component {

		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}

	static TouchMessage Button(GameObject button, GameObject target, string method, MessageWindow window){

		TouchMessage touch = button.AddComponent<TouchMessage>();
		// The click sends method to target with an empty string as its argument, then closes
		// window if one is given.
		touch.callMethod = new CallMethod(target, method, string.Empty);
		touch.window = window;
		return touch;
	}

	static MainManager BuildFirstScene(){

		GameObject root = new GameObject("Main");
		root.AddComponent<AudioSource>();
		MainManager main = root.AddComponent<MainManager>();
		SceneManager2 scenes = root.AddComponent<SceneManager2>();
		scenes.fadeSprite = Child<UISprite>(root, "Fade");
		scenes.fillterSprite = Child<UISprite>(root, "Filter");
		scenes.fadeTime = 0.5f;

		MessageWindow dialog = Child<MessageWindow>(root, "InformationDialog");
		// The dialog's window is its own object, so openFlag shows or hides the whole dialog with
		// its labels.
		dialog.window = dialog.gameObject;
		dialog.label = Child<UILabel>(dialog.gameObject, "Message");
		main.informationDialog = dialog;
		main.informationDialogTitle = Child<UILabel>(dialog.gameObject, "Title");
		main.informationDialogPositiveLabel = Child<UILabel>(dialog.gameObject, "Positive");
		main.informationDialogNegativeLabel = Child<UILabel>(dialog.gameObject, "Negative");
		main.informationDialogPositiveObject = main.informationDialogPositiveLabel.gameObject;
		main.informationDialogNegativeObject = main.informationDialogNegativeLabel.gameObject;
		main.positiveMessage = Button(main.informationDialogPositiveObject, root, "InformationDialogPositive", dialog);
		main.positiveMessageVerCheck = Button(main.informationDialogPositiveObject, root, "InformationDialogPositive", dialog);
		Button(main.informationDialogNegativeObject, root, "InformationDialogNegative", dialog);
		// The dialog starts hidden, so openFlag stays false until the game opens it.
		dialog.gameObject.SetActive(false);

		new GameObject("Start").AddComponent<StartManager>();
		return main;
	}

	static void BuildTitle(){

		GameObject title = new GameObject("Title");
		TitleManager manager = title.AddComponent<TitleManager>();
		manager.setting = Child<Setting>(title, "Setting");
		manager.setting.window = Child<MessageWindow>(manager.setting.gameObject, "SettingWindow");
		// The same self-reference is used here, so the settings window's openFlag toggles its own
		// object.
		manager.setting.window.window = manager.setting.window.gameObject;
		manager.setting.window.label = Child<UILabel>(manager.setting.window.gameObject, "Label");
		manager.setting.window.window.SetActive(false);
	}
}
