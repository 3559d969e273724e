/*
 * Gives each test its own temporary folder, a GameServer that answers from reply files in that
 * folder, and freshly reset static game state, and deletes it all again in Dispose. A test writes
 * replies with Reply before the code under test sends those requests. It then steps time with
 * Frames and reads back what was sent through Requests. The other helpers build the UI objects the
 * managers look up, so a test can assemble a scene from plain GameObjects and check its labels,
 * sprites and positions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: every test runs alone.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine, save folder and game server for each test, and the first scene's MainManager.
/// </summary>
public abstract class GameTest : IDisposable {

	protected readonly GameServer server;
	/// <summary>
	/// A new Guid for each instance keeps a folder left over from an earlier run from clashing with
	/// this one.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest(){
		Directory.CreateDirectory(Path.Combine(folder, "replies"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(folder, "save"));
		Host.Reset();
		// Clears SaveData's private static field loaded through reflection, so SaveData.instance
		// does not carry over a previous test's data. If that field is renamed, GetField returns
		// null and this line throws.
		typeof(SaveData).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		server = new GameServer(Path.Combine(folder, "replies"));
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Origin);
		// The request assertions compare against these fixed values: device_id "device-1" and
		// country_code "US", which the information request sends as "us". Setting the stage and
		// event ids to -1 clears them.
		Global.deviceId = "device-1";
		Global.country = "US";
		WorldManager.debugUser = false;
		WorldManager.worldMode = WorldManager.WORLD_MODE.NORMAL;
		StageData.stageNumber = -1;
		EventRankingManager.eventId = -1;
	}

	/// <summary>
	/// The server is stopped before the folder is deleted, and Host is reset again so no static
	/// state reaches the next test.
	/// </summary>
	public void Dispose(){
		server.Dispose();
		Host.Reset();
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// Tests that expect a network error write no reply for that name. A later Reply with the same
	/// name overwrites the file, which is how a test changes a second answer.
	/// </summary>
	protected void Reply(string name, string json){
		File.WriteAllText(Path.Combine(folder, "replies", name + ".json"), json);
	}

	protected GameServer.Request[] Requests(string name){
		return server.Requests.Where(r => r.Name == name).ToArray();
	}

	protected static void Frames(int count, float deltaTime = 0.1f){
		for(int i = 0; i < count; i++){
			Host.Frame(deltaTime);
		}
	}

	protected static T Child<T>(GameObject parent, string name) where T : Component {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}

	protected static MessageWindow Window(GameObject parent, string name){
		MessageWindow window = Child<MessageWindow>(parent, name);
		window.window = window.gameObject;
		window.label = Child<UILabel>(window.gameObject, "Label");
		return window;
	}

	/// <summary>
	/// A ranking screen's template row under its list object, 300 up.
	/// </summary>
	protected static RankingIndex RankingRow(GameObject list){
		RankingIndex row = Child<RankingIndex>(list, "Index");
		row.transform.localPosition = new Vector3(0, 300, 0);
		row.rank = Child<UILabel>(row.gameObject, "Rank");
		row.playerName = Child<UILabel>(row.gameObject, "Name");
		row.date = Child<UILabel>(row.gameObject, "Date");
		row.point = Child<UILabel>(row.gameObject, "Point");
		row.country = Child<UILabel>(row.gameObject, "Country");
		row.countrySprite = Child<UISprite>(row.gameObject, "Flag");
		return row;
	}

	/// <summary>
	/// The shown rows of a ranking list: rank|name|point|country|sprite|y.
	/// </summary>
	protected static string[] Rows(GameObject list){
		// Only active children are listed, so the hidden template row drops out; every child of
		// list must carry a RankingIndex or this throws. The y value shows placement: the rows
		// start at the template's 300 and step down by 90, so 300, then 210.
		return list.transform.Cast<Transform>().Select(t => t.GetComponent<RankingIndex>()).Where(r => r.gameObject.activeSelf)
			.Select(r => string.Join("|", r.rank.text, r.playerName.text, r.point.text, r.country.text, r.countrySprite.spriteName, r.transform.localPosition.y)).ToArray();
	}

	protected static SceneManager2 Fader(GameObject root){
		SceneManager2 scenes = root.AddComponent<SceneManager2>();
		scenes.fadeSprite = Child<UISprite>(root, "Fade");
		scenes.fillterSprite = Child<UISprite>(root, "Filter");
		scenes.fadeTime = 0.5f;
		return scenes;
	}

	/// <summary>
	/// What the save file holds.
	/// </summary>
	protected static SaveData Saved(){
		// Reads the file on disk rather than SaveData.instance, so an assertion passes only after
		// the game has really written the save.
		return JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.json")));
	}

	protected static TouchMessage Button(GameObject button, GameObject target, string method, MessageWindow window){
		TouchMessage touch = button.AddComponent<TouchMessage>();
		touch.callMethod = new CallMethod(target, method, string.Empty);
		touch.window = window;
		return touch;
	}

	/// <summary>
	/// MainManager as the first scene holds it, with its information dialog closed; it starts on
	/// the next frame.
	/// </summary>
	protected static MainManager BuildMain(){
		GameObject root = new GameObject("Main");
		root.AddComponent<AudioSource>();
		MainManager main = root.AddComponent<MainManager>();
		MessageWindow dialog = Window(root, "InformationDialog");
		main.informationDialog = dialog;
		main.informationDialogTitle = Child<UILabel>(dialog.gameObject, "Title");
		main.informationDialogPositiveLabel = Child<UILabel>(dialog.gameObject, "Positive");
		main.informationDialogNegativeLabel = Child<UILabel>(dialog.gameObject, "Negative");
		main.informationDialogPositiveObject = main.informationDialogPositiveLabel.gameObject;
		main.informationDialogNegativeObject = main.informationDialogNegativeLabel.gameObject;
		// These start positions, -100 and 100, are what the dialog tests expect to be restored
		// after a one-button dialog has centred a button at x 0.
		main.informationDialogPositiveObject.transform.localPosition = new Vector3(-100, -50, 0);
		main.informationDialogNegativeObject.transform.localPosition = new Vector3(100, -50, 0);
		// Two TouchMessages sit on the positive button, one for each mode; the tests tell them
		// apart by which one has onClickFlag set.
		main.positiveMessage = Button(main.informationDialogPositiveObject, root, "InformationDialogPositive", dialog);
		main.positiveMessageVerCheck = Button(main.informationDialogPositiveObject, root, "InformationDialogPositive", dialog);
		Button(main.informationDialogNegativeObject, root, "InformationDialogNegative", dialog);
		dialog.gameObject.SetActive(false);
		return main;
	}
}
