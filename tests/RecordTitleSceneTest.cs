/*
 * Covers the record and trophy screen, the title screen and the SceneManager scene switcher, each
 * built from plain objects. RecordManager clones its template rows into lists and swaps tab
 * windows. TitleManager resets the stage, translates sprites and answers its buttons. BuildScenes
 * gives SceneManager three scene objects and a LoadManager fade, which the last two tests step
 * through frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordTitleSceneTest : GameTest {

	[Fact]
	public void RecordsShowSavedValuesAndTrophiesAndTabsSwapWindows(){
		SaveData.instance.data.playTime = 3723;
		BuildMain();
		// The first frame starts MainManager with the saved play time; the login total and stars
		// set afterwards still appear in the records.
		Frames(1);
		SaveData.instance.data.loginTotal = 5;
		SaveData.instance.data.stageStars.AddRange(new[]{ 3, 2, 1 });
		GameObject root = new GameObject("Record");
		RecordManager records = root.AddComponent<RecordManager>();
		records.draggableCamera = Child<Camera>(root, "Camera");
		GameObject recordFilter = records.recordTabFilter = new GameObject("RecordFilter");
		GameObject trophyFilter = records.trophyTabFilter = new GameObject("TrophyFilter");
		GameObject recordWindow = records.recordWindow = new GameObject("RecordWindow");
		GameObject trophyWindow = records.trophyWindow = new GameObject("TrophyWindow");
		RecordIndex row = records.recordIndexOriginal = Child<RecordIndex>(recordWindow, "Row");
		row.titleText = Child<UILabel>(row.gameObject, "Title");
		row.valueText = Child<UILabel>(row.gameObject, "Value");
		row.transform.localPosition = new Vector3(0, 100, 0);
		records.recordIndexHeight = 40;
		TrophyIndex trophy = records.trophyIndexOriginal = Child<TrophyIndex>(trophyWindow, "Trophy");
		trophy.titleText = Child<UILabel>(trophy.gameObject, "Title");
		trophy.trophy = Child<UISprite>(trophy.gameObject, "Cup");
		trophy.transform.localPosition = new Vector3(0, 200, 0);
		records.trophyIndexHeight = 50;
		Frames(1);

		// Skip(1) drops the template, which is the first child; the clones follow in order.
		RecordIndex[] rows = recordWindow.transform.Cast<Transform>().Skip(1).Select(t => t.GetComponent<RecordIndex>()).ToArray();
		Assert.Equal(new[]{ "Play time", "Logins", "Clear stage" }, rows.Select(r => r.titleText.text));
		// 3723 s reads as 01:02:03, three stage entries count as three cleared stages, and rows
		// step down by recordIndexHeight 40 from the template's 100.
		Assert.Equal(new[]{ "01:02:03", "5", "3" }, rows.Select(r => r.valueText.text));
		Assert.Equal(new[]{ 100f, 60f, 20f }, rows.Select(r => r.transform.localPosition.y));
		TrophyIndex[] trophies = trophyWindow.transform.Cast<Transform>().Skip(1).Select(t => t.GetComponent<TrophyIndex>()).ToArray();
		Assert.Equal(45, trophies.Length);
		// The 45 trophy rows step down by 50 from 200. Earned ones keep full alpha, and the rest
		// are tinted white at 0.3 alpha.
		Assert.Equal(Enumerable.Range(0, 45).Select(i => 200f - 50 * i), trophies.Select(t => t.transform.localPosition.y));
		Assert.Equal(new[]{ "1 hour play", "3 logins", "5 logins", "3 stage clear" }, trophies.Where(t => t.trophy.color.a == 1).Select(t => t.titleText.text));
		Assert.All(trophies.Where(t => t.trophy.color.a != 1), t => Assert.Equal(new Color(1, 1, 1, 0.3f), t.trophy.color));
		Assert.False(row.gameObject.activeSelf || trophy.gameObject.activeSelf);
		Assert.True(recordWindow.activeSelf && trophyFilter.activeSelf);
		Assert.False(trophyWindow.activeSelf || recordFilter.activeSelf);
		Frames(10, 1f);
		// Ten one-second frames add 10 s to the play time shown.
		Assert.Equal("01:02:13", rows[0].valueText.text);

		foreach(string tab in new[]{ "Trophy", "Trophy", "Record" }){
			// The camera is moved away before each tab so its reset to zero shows, including on a
			// repeated tab.
			records.draggableCamera.transform.localPosition = new Vector3(0, -300, 0);
			root.SendMessage("SwitchTab", tab, SendMessageOptions.RequireReceiver);
			Assert.Equal(Vector3.zero, records.draggableCamera.transform.localPosition);
			Assert.Equal(tab == "Trophy", trophyWindow.activeSelf && recordFilter.activeSelf);
			Assert.Equal(tab == "Record", recordWindow.activeSelf && trophyFilter.activeSelf);
			Assert.False(trophyWindow.activeSelf && recordWindow.activeSelf);
		}
	}

	[Fact]
	public void TitleResetsTheStageTranslatesAndAnswersItsButtons(){
		MainManager main = BuildMain();
		StageData.stageNumber = 4;
		PlayerPrefs.SetInt(MainManager.settingButtonLanguageKey, MainManager.languageJapanese);
		GameObject root = new GameObject("Title");
		TitleManager title = root.AddComponent<TitleManager>();
		title.setting = Child<Setting>(root, "Setting");
		title.setting.window = Window(title.setting.gameObject, "Window");
		title.setting.window.openFlag = false;
		UISprite logo = Child<UISprite>(root, "Logo");
		logo.spriteName = "setting";
		Frames(1);
		// Starting the title sets the stage number back to -1 and adds _jp to sprite names,
		// because the stored button language is Japanese.
		Assert.Equal(-1, StageData.stageNumber);
		Assert.Equal("setting_jp", logo.spriteName);

		root.SendMessage("OpenSetting", null, SendMessageOptions.RequireReceiver);
		Assert.True(title.setting.window.openFlag);
		main.stageSelectToRankingFlag = true;
		root.SendMessage("SetRankingToTitle", null, SendMessageOptions.RequireReceiver);
		Assert.False(main.stageSelectToRankingFlag);
		Assert.Empty(Requests("insertUserLogin"));
		// Positive sends a second user report and the only login report, then Host quits on the
		// next frame.
		root.SendMessage("Positive", null, SendMessageOptions.RequireReceiver);
		Assert.Equal(2, Requests("updateUserStatus").Length);
		Assert.Equal("device-1", Requests("insertUserLogin").Single().form["device_id"]);
		Frames(1);
		Assert.True(Host.quitting);
	}

	static SceneManager BuildScenes(bool develop, SceneManager.Scene scene){
		GameObject root = new GameObject("Scenes");
		SceneManager scenes = root.AddComponent<SceneManager>();
		// In develop mode the Develop scene, Game, wins over the scene field.
		scenes.develop = new SceneManager.Develop(develop, SceneManager.Scene.Game);
		scenes.scene = scene;
		scenes.sceneObject = new[]{ SceneManager.Scene.Title, SceneManager.Scene.Game, SceneManager.Scene.Ranking }
			.Select(s => new SceneManager.SceneObject(new GameObject(s.ToString()), s)).ToArray();
		scenes.load = new GameObject("Load").AddComponent<LoadManager>();
		scenes.load.sprite = Child<UISprite>(scenes.load.gameObject, "Fade");
		scenes.load.gameObject.SetActive(false);
		return scenes;
	}

	[Fact]
	public void SceneManagerShowsTheStartSceneAfterTheFadeOutAndSwapsScenes(){
		SceneManager scenes = BuildScenes(false, SceneManager.Scene.None);
		GameObject title = scenes.sceneObject[0].gameObject, ranking = scenes.sceneObject[2].gameObject;
		Frames(3);
		// After three frames the fade is partway and no scene is active; every scene object is
		// parked under the manager.
		Assert.All(scenes.sceneObject, s => Assert.False(s.gameObject.activeSelf));
		Assert.All(scenes.sceneObject, s => Assert.Same(scenes.transform, s.gameObject.transform.parent));
		Assert.InRange(scenes.load.sprite.alpha, 0.1f, 0.9f);
		Frames(4);
		Assert.True(title.activeSelf);
		// The active scene is taken out of the manager's transform, and the loader stays active
		// until the fade back ends.
		Assert.Null(title.transform.parent);
		Assert.True(scenes.load.gameObject.activeSelf);
		Frames(6);
		Assert.False(scenes.load.gameObject.activeSelf);

		scenes.SceneChange(SceneManager.Scene.Ranking);
		Frames(3);
		Assert.True(title.activeSelf && scenes.load.gameObject.activeSelf);
		Assert.False(ranking.activeSelf);
		Frames(3);
		Assert.True(ranking.activeSelf);
		Assert.Null(ranking.transform.parent);
		Assert.False(title.activeSelf);
		Assert.Same(scenes.transform, title.transform.parent);
		// The hidden scene is parked back under the manager and shrunk to 0.0001 scale.
		Assert.Equal(Vector3.one * 0.0001f, title.transform.localScale);
		Frames(6);
		Assert.True(scenes.load.sprite.alpha <= 0f);
		Assert.False(scenes.load.gameObject.activeSelf);
	}

	[Fact]
	public void DevelopModePicksTheStartSceneAndNoLoadManagerChangesNothing(){
		SceneManager scenes = BuildScenes(true, SceneManager.Scene.Ranking);
		Frames(15);
		Assert.True(scenes.sceneObject[1].gameObject.activeSelf);
		Assert.False(scenes.sceneObject[2].gameObject.activeSelf);
		// Without a LoadManager, SceneChange changes nothing: the scene stays Game and Title stays
		// hidden.
		scenes.load = null;
		scenes.SceneChange(SceneManager.Scene.Title);
		Frames(15);
		Assert.Equal(SceneManager.Scene.Game, scenes.scene);
		Assert.True(scenes.sceneObject[1].gameObject.activeSelf);
		Assert.False(scenes.sceneObject[0].gameObject.activeSelf);
	}
}
