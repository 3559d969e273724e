/*
 * Builds a RankingManager screen from plain objects and checks which list it asks the server for.
 * It also checks how rows and the player's own rank are shown, and how errors, name saving and the
 * back button behave. Screen builds a MainManager when none is live, and Tab sends SwitchTab with
 * a tab name. Stars is the reply used for both lists.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RankingManagerTest : GameTest {

	/// <summary>
	/// The middle entry has zero points and is dropped, while the third keeps rank 3.
	/// </summary>
	const string Stars = "{\"selfRank\":3,\"rankList\":[{\"point\":12,\"userName\":\"Ann\",\"countryCode\":\"JP\"},{\"point\":0,\"userName\":\"Zed\",\"countryCode\":\"FR\"},{\"point\":7,\"userName\":\"Bob\",\"countryCode\":\"US\"}]}";

	static RankingManager Screen(){
		if(MainManager.instance == null){
			BuildMain();
		}
		GameObject root = new GameObject("Ranking");
		RankingManager m = root.AddComponent<RankingManager>();
		Func<string, GameObject> obj = n => Child<UISprite>(root, n).gameObject;
		m.dragPanel = Child<UIPanel>(root, "Drag");
		m.indexOriginal = RankingRow(m.dragPanel.gameObject);
		m.localFilter = obj("Local");
		m.worldFilter = obj("World");
		m.starFilter = obj("Star");
		m.yesterdayFilter = obj("Yesterday");
		m.todayFilter = obj("Today");
		m.allFillter = obj("All");
		m.periodGameobject = obj("Period");
		m.selfRankGameObject = obj("SelfRank");
		m.selfRankLabel = Child<UILabel>(m.selfRankGameObject, "Label");
		m.messageWindow = obj("Message");
		m.messageText = Child<UILabel>(m.messageWindow, "Label");
		m.touchFillter = obj("TouchFilter");
		m.uiInput = Child<UIInput>(root, "Input");
		return m;
	}

	static void Tab(RankingManager m, string tab){
		new CallMethod(m.gameObject, "SwitchTab", tab).Send();
	}

	[Fact]
	public void StarRankingAtStartSkipsZeroPointEntries(){
		SaveData.instance.data.stageStars.Add(3);
		Reply("loadStarRankingList", Stars);
		RankingManager m = Screen();
		Frames(2);
		var form = Requests("loadStarRankingList").Single().form;
		Assert.Equal(new[]{ "device-1", "US", "2" }, new[]{ form["device_id"], form["country_code"], form["sort_type"] });
		// Ann fills the slot at 300 and Zed is skipped. Bob keeps rank 3 from his list position
		// but takes the next slot, 90 lower at 210.
		Assert.Equal(new[]{ "1th|Ann|★12|JP|jp|300", "3th|Bob|★7|US|us|210" }, Rows(m.dragPanel.gameObject));
		Assert.Equal("Your rank : [2222FF]3", m.selfRankLabel.text);
		Assert.True(m.selfRankGameObject.activeSelf);
		Assert.False(m.messageWindow.activeSelf);
	}

	[Fact]
	public void OwnRankNeedsAPositiveRankAndStars(){
		Global.country = "JP";
		Reply("loadStarRankingList", Stars);
		Reply("loadRankingList", Stars);
		RankingManager m = Screen();
		Frames(2);
		// With no stars in the save, the own rank reads as out of range even though the server
		// sent 3.
		Assert.Equal("現在の順位 : [2222FF]圏外", m.selfRankLabel.text);
		SaveData.instance.data.stageStars.Add(3);
		foreach(string tab in new[]{ "World", "Star" }){
			Tab(m, tab);
			Frames(1);
		}
		// Leaving and re-entering Star fetches the list again, and now that one stage has stars,
		// rank 3 is shown.
		Assert.Equal("現在の順位 : [2222FF]3位", m.selfRankLabel.text);
		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageEnglish);
		Reply("loadStarRankingList", Stars.Replace("\"selfRank\":3", "\"selfRank\":0"));
		foreach(string tab in new[]{ "World", "Star" }){
			Tab(m, tab);
			Frames(1);
		}
		// The language setting overrides the JP country, and a server rank of 0 also counts as out
		// of range.
		Assert.Equal("Your rank : [2222FF]out of range", m.selfRankLabel.text);
	}

	[Fact]
	public void WorldRankingAsksForTheChosenPeriodInPoints(){
		Reply("loadStarRankingList", Stars);
		Reply("loadRankingList", Stars);
		RankingManager m = Screen();
		Frames(2);
		foreach(string tab in new[]{ "World", "Yesterday", "All", "All", "World" }){
			Tab(m, tab);
			Frames(1);
		}
		GameServer.Request[] sent = Requests("loadRankingList");
		// Five taps send three requests, with periods 1, 2 and 0; the repeated All and the return
		// to World ask for nothing. World rows show pt instead of ★.
		Assert.Equal(new[]{ "1", "2", "0" }, sent.Select(r => r.form["period"]));
		Assert.All(sent, r => Assert.Equal("2", r.form["sort_type"]));
		Assert.Equal(new[]{ "1th|Ann|12pt|JP|jp|300", "3th|Bob|7pt|US|us|210" }, Rows(m.dragPanel.gameObject));
		Assert.True(m.periodGameobject.activeSelf);
		Assert.False(m.selfRankGameObject.activeSelf);
		Assert.False(m.allFillter.activeSelf);
		Assert.False(m.worldFilter.activeSelf);
	}

	[Fact]
	public void LocalRankingListsSavedScoresBestFirst(){
		Reply("loadStarRankingList", Stars);
		SaveData.instance.scores.Add(new Tbl_Score{ Name = "Low", Score = 5, CountryCode = "US" });
		SaveData.instance.scores.Add(new Tbl_Score{ Name = "High", Score = 50, CountryCode = "JP" });
		RankingManager m = Screen();
		Frames(2);
		Tab(m, "Local");
		Frames(1);
		Assert.Equal(2, Requests("loadStarRankingList").Length);
		// Local rows come from the saved scores, highest first, numbered by position.
		Assert.Equal(new[]{ "1th|High|★50|JP|jp|300", "2th|Low|★5|US|us|210" }, Rows(m.dragPanel.gameObject));
		Tab(m, "Star");
		Frames(1);
		Assert.Equal(new[]{ "1th|Ann|★12|JP|jp|300", "3th|Bob|★7|US|us|210" }, Rows(m.dragPanel.gameObject));
		Reply("loadRankingList", Stars);
		Tab(m, "Local");
		Frames(1);
		Tab(m, "World");
		Frames(1);
		Assert.Equal(new[]{ "1th|Ann|12pt|JP|jp|300", "3th|Bob|7pt|US|us|210" }, Rows(m.dragPanel.gameObject));
	}

	[Fact]
	public void ErrorShowsNetworkErrorUntilATapAndFallsBackToStars(){
		RankingManager m = Screen();
		Frames(2);
		// Without a reply the request fails, and the message stays until a mouse-up, with
		// touchFillter hidden meanwhile.
		Assert.Equal("Network error", m.messageText.text);
		Assert.False(m.touchFillter.activeSelf);
		Assert.Single(Requests("loadStarRankingList"));
		Host.MouseUp(0);
		Frames(1);
		Assert.False(m.messageWindow.activeSelf);
		Reply("loadStarRankingList", "not json");
		Tab(m, "World");
		Frames(2);
		// A failed World tab falls back to another star request, here with an unreadable reply,
		// and Star becomes the chosen tab.
		Assert.Equal(2, Requests("loadStarRankingList").Length);
		Assert.False(m.starFilter.activeSelf);
		Assert.Equal("Network error", m.messageText.text);
		Host.MouseUp(0);
		Frames(1);
		Assert.False(m.messageWindow.activeSelf);
	}

	[Fact]
	public void NameIsSavedAndReported(){
		SaveData.instance.data.userName = "Ann";
		RankingManager m = Screen();
		Frames(1);
		Assert.Equal("Ann", m.uiInput.text);
		m.uiInput.text = "Bob";
		m.gameObject.SendMessage("SaveUserName", null, SendMessageOptions.DontRequireReceiver);
		Assert.Equal("Bob", SaveData.instance.data.userName);
		Assert.Contains("\"Bob\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.json")));
		Assert.Equal(new[]{ "Ann", "Bob" }, Requests("updateUserStatus").Select(r => r.form["user_name"]));
	}

	[Fact]
	public void BackGoesToStageSelectOnlyWhenOpenedFromIt(){
		MainManager main = BuildMain();
		Fader(main.gameObject);
		foreach(string level in new[]{ "Title", "StageSelect000" }){
			RankingManager m = Screen();
			Frames(1);
			m.gameObject.SendMessage("TouchBackButton", null, SendMessageOptions.DontRequireReceiver);
			Frames(10);
			// The first pass, with stageSelectToRankingFlag false, returns to Title; setting the
			// flag makes the second pass return to StageSelect000. Ten frames let the fade finish.
			Assert.Equal(level, Application.loadedLevelName);
			main.stageSelectToRankingFlag = true;
		}
	}
}
