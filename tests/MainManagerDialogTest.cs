/*
 * Checks how MainManager asks for information entries, picks one, lays out the dialog and applies
 * the player's choice. Run replaces the live MainManager with a fresh one whose request is
 * answered by the given entries, then steps two frames. Skip wraps Run to assert that the dialog
 * stays closed and to count requests for disp_type 0. Every entry starts from Entry (id 2, active,
 * disp type 1, both button texts), and E appends overriding fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainManagerDialogTest : GameTest {

	/// <summary>
	/// The text has no closing brace, so E can add fields. A key repeated by E, such as dispType,
	/// comes after the first one, and the tests rely on the later value winning.
	/// </summary>
	const string Entry = "{\"id\":2,\"activeFlg\":1,\"dispType\":1,\"intervalType\":1,\"isOneTimeOnly\":-1,\"incentiveType\":3,\"incentiveVolume\":2,"
		+ "\"title\":\"T\",\"message\":\"M\",\"textOk\":\"OK\",\"textNg\":\"No\",\"url\":\"http://u\"";

	public MainManagerDialogTest(){
		SaveData.instance.data.stageStars.AddRange(new[]{ 3, 3 });
	}

	static string E(string extra = ""){
		return Entry + extra + "}";
	}

	void Answer(params string[] entries){
		Reply("loadIncentiveFlgResource", "{\"incentive_list\":[" + string.Join(",", entries) + "]}");
	}

	MainManager Run(params string[] entries){
		if(MainManager.instance != null){
			Object.Destroy(MainManager.instance.gameObject);
		}
		Answer(entries);
		MainManager main = BuildMain();
		Frames(2);
		return main;
	}

	int Zeros(){
		return Requests("loadIncentiveFlgResource").Count(r => r.form["disp_type"] == "0");
	}

	void Skip(bool asksZero, string entry){
		int zeros = Zeros();
		Assert.False(Run(entry).informationDialog.openFlag);
		Assert.Equal(asksZero ? 1 : 0, Zeros() - zeros);
	}

	static void Click(GameObject button){
		button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void InformationIsAskedOncePerDispType(){
		MainManager main = BuildMain();
		Frames(1);
		main.OpenInformationDialog(3);
		main.OpenInformationDialog(1);
		main.OpenInformationDialog(1);
		GameServer.Request[] asked = Requests("loadIncentiveFlgResource");
		// Three calls with disp types 3, 1 and 1 send only two requests, so a disp type that was
		// already asked is not asked again.
		Assert.Equal(new[]{ "3", "1" }, asked.Select(r => r.form["disp_type"]));
		Assert.Equal("us", asked[0].form["country_code"]);
		Assert.Equal("device-1", asked[0].form["device_id"]);
	}

	[Fact]
	public void SkipRulesShowNothingAndOnlyVersionChecksAskForType0(){
		SaveData s = SaveData.instance;
		s.data.loginTotal = 2;
		// Each Skip below leaves one condition in force: intervalVolume 2 with loginTotal 2, an
		// accepted id, a refused id, a nonzero incentiveParam, then intervalType 2. Only the last
		// two entries, disp type 3 with intervalType 20 or 30, are expected to ask for disp_type
		// 0.
		Skip(false, E(",\"intervalVolume\":2"));
		s.SaveDialogOkIdList(2, true);
		Skip(false, E());
		s.SaveDialogOkIdList(2, false);
		s.SaveDialogNoIdList(2);
		Skip(false, E());
		s.dialogNoIdList.Clear();
		s.incentiveParam = 10;
		Skip(false, E());
		s.incentiveParam = 0;
		Skip(false, E(",\"intervalType\":2"));
		Skip(true, E(",\"dispType\":3,\"intervalType\":20"));
		Skip(true, E(",\"dispType\":3,\"intervalType\":30,\"intervalVolume\":2"));
	}

	[Fact]
	public void DialogShowsTheFirstActiveEntryWithTheButtonsItHas(){
		SaveData.instance.incentiveParam = 101;
		// The first entry is inactive and the second has an empty textNg, so the second one is
		// shown alone. Its title is T, not the later C, and its positive button moves to x 0.
		MainManager main = Run(E(",\"activeFlg\":0,\"title\":\"A\""), E(",\"textNg\":\"\""), E(",\"title\":\"C\""));
		Assert.True(main.informationDialog.openFlag);
		Assert.Equal("T", main.informationDialogTitle.text);
		Assert.Equal("M", main.informationDialog.text);
		Assert.Equal("OK", main.informationDialogPositiveLabel.text);
		Assert.False(main.informationDialogNegativeObject.activeSelf);
		Assert.Equal(0, main.informationDialogPositiveObject.transform.localPosition.x);
		Assert.True(main.positiveMessage.onClickFlag);
		Assert.False(main.positiveMessageVerCheck.onClickFlag);

		// textCode 2 hides the positive button and centres the negative one. This disp type 3
		// entry enables positiveMessageVerCheck instead of positiveMessage.
		main = Run(E(",\"textCode\":2,\"dispType\":3,\"intervalType\":21"));
		Assert.True(main.informationDialog.openFlag);
		Assert.False(main.informationDialogPositiveObject.activeSelf);
		Assert.Equal("No", main.informationDialogNegativeLabel.text);
		Assert.Equal(0, main.informationDialogNegativeObject.transform.localPosition.x);
		Assert.False(main.positiveMessage.onClickFlag);
		Assert.True(main.positiveMessageVerCheck.onClickFlag);

		Assert.False(Run(E(",\"textOk\":\"\",\"textCode\":1")).informationDialog.openFlag);
	}

	[Fact]
	public void AButtonHiddenByOneDialogShowsInTheNext(){
		MainManager main = Run();
		Answer(E(",\"textCode\":2"));
		main.OpenInformationDialog(1);
		Frames(1);
		Assert.False(main.informationDialogPositiveObject.activeSelf);
		Click(main.informationDialogNegativeObject);

		// A new id and disp type 2 open a two-button dialog, which must put both buttons back at
		// -100 and 100 after the one-button dialog before it.
		Answer(E(",\"id\":3"));
		main.OpenInformationDialog(2);
		Frames(1);
		Assert.True(main.informationDialog.openFlag);
		Assert.True(main.informationDialogPositiveObject.activeSelf);
		Assert.True(main.informationDialogNegativeObject.activeSelf);
		Assert.Equal(-100, main.informationDialogPositiveObject.transform.localPosition.x);
		Assert.Equal(100, main.informationDialogNegativeObject.transform.localPosition.x);
	}

	[Fact]
	public void AcceptGrantsOnceAndRefuseIsRecorded(){
		SaveData s = SaveData.instance;
		s.incentiveParam = 100;
		MainManager main = Run(E());
		int chance = s.data.chancePoint;
		// Accepting entry 2 closes the dialog and records the id. It also adds incentiveVolume 2
		// to chancePoint, raises incentiveParam from 100 to 110 and opens the entry's url.
		Click(main.informationDialogPositiveObject);
		Assert.False(main.informationDialog.openFlag);
		Assert.True(s.GetDialogOkIdList(2));
		Assert.Equal(110, s.incentiveParam);
		Assert.Equal(chance + 2, s.data.chancePoint);
		Assert.Equal(new[]{ "http://u" }, Host.openedUrls);

		s.dialogOkIdList.Clear();
		// With isOneTimeOnly 0 the id is not recorded and incentiveParam stays at 110, while
		// incentiveType 1 gives its volume to continuePoint.
		Click(Run(E(",\"isOneTimeOnly\":0,\"incentiveType\":1")).informationDialogPositiveObject);
		Assert.Equal(110, s.incentiveParam);
		Assert.False(s.GetDialogOkIdList(2));
		Assert.Equal(2, s.data.continuePoint);
		Click(Run(E(",\"isOneTimeOnly\":0,\"incentiveType\":21,\"id\":4")).informationDialogPositiveObject);
		Assert.Equal(1110, s.incentiveParam);
		Assert.Equal(2, s.data.diamondPoint);

		s.incentiveParam = 0;
		main = Run(E());
		// Refusing records the id only in the refused list and grants nothing: incentiveParam
		// stays 0 and diamondPoint keeps 2.
		Click(main.informationDialogNegativeObject);
		Assert.False(main.informationDialog.openFlag);
		Assert.True(s.GetDialogNoIdList(2));
		Assert.False(s.GetDialogOkIdList(2));
		Assert.Equal(0, s.incentiveParam);
		Assert.Equal(2, s.data.diamondPoint);
	}

	[Fact]
	public void SpritesSwitchByTheButtonLanguage(){
		Global.country = "JP";
		MainManager main = BuildMain();
		UISprite menu = Child<UISprite>(main.gameObject, "Menu");
		UISprite next = Child<UISprite>(main.gameObject, "Next");
		UISprite other = Child<UISprite>(main.gameObject, "Other");
		menu.spriteName = "menu";
		next.spriteName = "next";
		other.spriteName = "bubble";
		next.gameObject.SetActive(false);
		main.AllSpriteTranslationJapanese();
		Assert.True(main.GetLanguageIsJapanese());
		Assert.False(main.GetLanguageIsJapanese(true));
		Assert.Equal("menu", menu.spriteName);

		Global.country = "US";
		PlayerPrefs.SetInt(MainManager.settingButtonLanguageKey, MainManager.languageJapanese);
		// The stored button language decides, not the country. Both calls leave _jp on menu and
		// next, even though next is inactive, and bubble is left alone.
		main.AllSpriteTranslationJapanese();
		main.AllSpriteTranslationEnglish();
		Assert.True(main.GetLanguageIsJapanese(false));
		Assert.True(main.GetLanguageIsJapanese(true));
		Assert.Equal(new[]{ "menu_jp", "next_jp", "bubble" }, new[]{ menu, next, other }.Select(x => x.spriteName));

		PlayerPrefs.SetInt(MainManager.settingButtonLanguageKey, MainManager.languageEnglish);
		main.AllSpriteTranslationEnglish();
		Assert.Equal(new[]{ "menu", "next", "bubble" }, new[]{ menu, next, other }.Select(x => x.spriteName));
	}
}
