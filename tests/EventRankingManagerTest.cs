/*
 * Drives the event ranking screen against scripted server replies and then reads back what it
 * shows. Screen builds the manager, with a named child for each reference it needs. Tabs are
 * switched through CallMethod, and the request forms that reach the server are inspected. The
 * checks cover the how-to text, the star ranking list, the reward list and their Japanese
 * variants. They also cover the network error shown until a tap, the static CheckEvent and the
 * back button.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventRankingManagerTest : GameTest {

	/// <summary>
	/// Event 7 has Japanese and English texts; only description 01 and description 03 are given.
	/// </summary>
	const string Info = "{\"EventInfoBean\":{\"eventId\":7,\"eventName\":\"祭\",\"eventNameEn\":\"Fest\",\"ttlStartDatetime\":\"5/1\",\"ttlEndDatetime\":\"5/9\",\"description01\":\"説明\",\"description01En\":\"Pop\",\"description03\":\"注意\",\"description03En\":\"Note\"}}";
	/// <summary>
	/// There are three rewards. The second has no Japanese description. The third has no point
	/// range and category 99.
	/// </summary>
	const string Rewards = "{\"EventRewardBeanList\":[{\"ptNeededStart\":1,\"ptNeededEnd\":3,\"presentCatId\":0,\"presentVolume\":5,\"description\":\"玉\",\"descriptionEn\":\"Balls\"},{\"ptNeededStart\":4,\"ptNeededEnd\":9,\"presentCatId\":7,\"presentVolume\":2,\"descriptionEn\":\"Gems\"},{\"presentCatId\":99,\"presentVolume\":1,\"descriptionEn\":\"New\"}]}";

	/// <summary>
	/// Builds a rank reply with the player's own rank and one entry per star value, named P0, P1
	/// and so on, all from JP.
	/// </summary>
	static string Ranks(int self, params int[] stars){
		return "{\"SelfUserRankDto\":{\"userRank\":" + self + "},\"EventUserRankDtoList\":[" + string.Join(",", stars.Select((s, i) => "{\"userName\":\"P" + i + "\",\"countryCode\":\"JP\",\"userValue\":" + s + "}")) + "]}";
	}

	static EventRankingManager Screen(){
		BuildMain();
		GameObject root = new GameObject("Event");
		EventRankingManager m = root.AddComponent<EventRankingManager>();
		// Creates a child with a UISprite and returns its GameObject, for references typed as
		// GameObject.
		Func<GameObject, string, GameObject> obj = (p, n) => Child<UISprite>(p, n).gameObject;
		m.howToSprite = Child<UISprite>(root, "HowTo");
		m.rankSprite = Child<UISprite>(root, "Rank");
		m.giftSprite = Child<UISprite>(root, "Gift");
		m.howToFilter = obj(root, "HowToFilter");
		m.starFilter = obj(root, "StarFilter");
		m.giftFilter = obj(root, "GiftFilter");
		m.informationWindow = obj(root, "Information");
		m.informationLabel = Child<UILabel>(m.informationWindow, "Label");
		m.rankingListGameObject = obj(root, "List");
		m.selfRankLabel = Child<UILabel>(root, "SelfRank");
		m.indexOriginal = RankingRow(m.rankingListGameObject);
		m.rewardWindow = obj(root, "Reward");
		RewardIndex gift = m.rewardIndexOriginal = Child<RewardIndex>(m.rewardWindow, "Index");
		gift.getCountLabel = Child<UILabel>(gift.gameObject, "Count");
		gift.getRankLabel = Child<UILabel>(gift.gameObject, "Rank");
		gift.itemNameLabel = Child<UILabel>(gift.gameObject, "Item");
		gift.icon = Child<UISprite>(gift.gameObject, "Icon");
		m.messageWindow = obj(root, "Message");
		m.messageText = Child<UILabel>(m.messageWindow, "Label");
		m.touchFillter = obj(root, "TouchFilter");
		return m;
	}

	/// <summary>
	/// Sends the tab name to SwitchTab, as the screen's tab buttons would.
	/// </summary>
	static void Tab(EventRankingManager m, string tab){
		new CallMethod(m.gameObject, "SwitchTab", tab).Send();
	}

	/// <summary>
	/// Returns each active reward row under the reward window, in child order, as
	/// count|rank|item|icon|y. Inactive rows are skipped.
	/// </summary>
	static string[] Gifts(EventRankingManager m){
		return m.rewardWindow.transform.Cast<Transform>().Select(t => t.GetComponent<RewardIndex>()).Where(r => r.gameObject.activeSelf)
			.Select(r => string.Join("|", r.getCountLabel.text, r.getRankLabel.text, r.itemNameLabel.text, r.icon.spriteName, r.transform.localPosition.y)).ToArray();
	}

	[Fact]
	public void HowToShowsTheCurrentEvent(){
		Reply("LoadCurrentEvent", Info);
		EventRankingManager m = Screen();
		Frames(2);
		Assert.Equal("device-1", Requests("LoadCurrentEvent").Single().form["device_id"]);
		// The English text joins the event name, the period, description01En and description03En.
		Assert.Equal("Fest\n\nEvent period:\n5/1 ～ 5/9\n\n◆Information:\nPop\n\n\n\n◆Notes:\nNote\n\n", m.informationLabel.text);
		// The event id from the reply is kept in a static field, so later tab requests can send
		// it.
		Assert.Equal(7, EventRankingManager.eventId);
		Assert.Equal(new[]{ "ev_how", "ev_rank", "ev_gift" }, new[]{ m.howToSprite.spriteName, m.rankSprite.spriteName, m.giftSprite.spriteName });
		Assert.True(m.informationWindow.activeSelf);
		Assert.False(m.messageWindow.activeSelf);
	}

	[Fact]
	public void JapaneseTextsFollowTheLanguage(){
		// The JP country switches both the texts and the sprite names to their _jp forms.
		Global.country = "JP";
		Reply("LoadCurrentEvent", Info);
		Reply("LoadEventRewards", Rewards);
		EventRankingManager m = Screen();
		Frames(2);
		Assert.Equal("祭\n\n◆イベント期間:\n5/1 ～ 5/9\n\n◆説明:\n説明\n\n\n\n◆注意事項:\n注意\n\n", m.informationLabel.text);
		Assert.Equal(new[]{ "ev_how_jp", "ev_rank_jp", "ev_gift_jp" }, new[]{ m.howToSprite.spriteName, m.rankSprite.spriteName, m.giftSprite.spriteName });
		Tab(m, "Gift");
		Frames(1);
		// Rank texts use 位. The second reward has no Japanese description, so its name is empty
		// rather than the English one. Category 0 shows ball, 7 shows diamond, and 99 shows no
		// icon and the unsupported-version text. Rows step down by 105: 0, -105, -210.
		Assert.Equal(new[]{ "5|1位 ～ 3位|玉|ball|0", "2|4位 ～ 9位||diamond|-105", "1|0位 ～ 0位|バージョン未対応||-210" }, Gifts(m));
	}

	[Fact]
	public void StarTabListsEntriesWithStarsAndOwnRank(){
		Reply("LoadCurrentEvent", Info);
		Reply("LoadEventUserRank", Ranks(2, 40, 0, 10));
		EventRankingManager m = Screen();
		Frames(2);
		Tab(m, "Star");
		Frames(1);
		var form = Requests("LoadEventUserRank").Single().form;
		// The star ranking asks with type_id 4 and the event id taken from the first reply.
		Assert.Equal(new[]{ "device-1", "7", "4" }, new[]{ form["device_id"], form["event_id"], form["type_id"] });
		// The zero-star entry P1 is left out, yet P2 keeps its place number, 3th. The y position
		// counts shown rows only: 300, then 300 - 90 = 210.
		Assert.Equal(new[]{ "1th|P0|★40|JP|jp|300", "3th|P2|★10|JP|jp|210" }, Rows(m.rankingListGameObject));
		// The self rank is printed after a colour tag.
		Assert.Equal("Your rank : [2222FF]2", m.selfRankLabel.text);
		Assert.True(m.rankingListGameObject.activeSelf);
		Assert.False(m.informationWindow.activeSelf);
		Assert.False(m.starFilter.activeSelf);
	}

	[Fact]
	public void StarTabReloadShowsALongerListUpToTwoHundredRows(){
		Reply("LoadCurrentEvent", Info);
		Reply("LoadEventUserRank", Ranks(0, 5, 6));
		EventRankingManager m = Screen();
		Frames(2);
		Tab(m, "Star");
		Frames(1);
		Assert.Equal(2, Rows(m.rankingListGameObject).Length);
		// A self rank of 0 reads "out of range".
		Assert.Equal("Your rank : [2222FF]out of range", m.selfRankLabel.text);
		// A new reply with 201 entries is picked up only when the Star tab is opened again.
		Reply("LoadEventUserRank", Ranks(0, Enumerable.Repeat(1, 201).ToArray()));
		Tab(m, "Gift");
		Frames(1);
		Tab(m, "Star");
		Frames(1);
		string[] rows = Rows(m.rankingListGameObject);
		Assert.Equal(200, rows.Length);
		// The list stops at 200 rows. The last one sits at 300 - 90 * 199 = -17610.
		Assert.Equal("200th|P199|★1|JP|jp|-17610", rows[199]);
	}

	[Fact]
	public void GiftTabBuildsARewardRowPerReward(){
		Reply("LoadCurrentEvent", Info);
		Reply("LoadEventRewards", Rewards);
		EventRankingManager m = Screen();
		Frames(2);
		Tab(m, "Gift");
		Frames(1);
		var form = Requests("LoadEventRewards").Single().form;
		// The reward request sends the device id and the event id 7.
		Assert.Equal(new[]{ "device-1", "7" }, new[]{ form["device_id"], form["event_id"] });
		// English rank texts read "Rank.a ～ b". The reward without a range shows 0 ～ 0.
		Assert.Equal(new[]{ "5|Rank.1 ～ 3|Balls|ball|0", "2|Rank.4 ～ 9|Gems|diamond|-105", "1|Rank.0 ～ 0|Version not supported||-210" }, Gifts(m));
		Assert.True(m.rewardWindow.activeSelf);
		Assert.False(m.giftFilter.activeSelf);
	}

	[Fact]
	public void ErrorsShowNetworkErrorUntilATap(){
		// With no reply registered, the event load fails. The error is shown, the touch filter
		// stays off and eventId falls to -1.
		EventRankingManager m = Screen();
		Frames(2);
		Assert.Equal("Network error", m.messageText.text);
		Assert.False(m.touchFillter.activeSelf);
		Assert.Equal(-1, EventRankingManager.eventId);
		// A mouse-up followed by a frame hides the message window.
		Host.MouseUp(0);
		Frames(1);
		Assert.False(m.messageWindow.activeSelf);
		foreach(string tab in new[]{ "Star", "Gift" }){
			Tab(m, tab);
			// With eventId at -1, a tab shows the error at once, before any frame, and no request
			// is sent.
			Assert.True(m.messageWindow.activeSelf);
			Assert.Equal("Network error", m.messageText.text);
			Host.MouseUp(0);
			Frames(1);
		}
		Assert.Empty(Requests("LoadEventUserRank"));
		Assert.Empty(Requests("LoadEventRewards"));
		// The last tab chosen was Gift, so its filter is off and the Star filter is back on.
		Assert.False(m.giftFilter.activeSelf);
		Assert.True(m.starFilter.activeSelf);
	}

	[Fact]
	public void RepliesThatDoNotParseShowNetworkError(){
		// Replies that are not JSON count as errors, just as missing ones do.
		Reply("LoadCurrentEvent", "not json");
		Reply("LoadEventUserRank", "not json");
		EventRankingManager m = Screen();
		Frames(2);
		Assert.Equal("Network error", m.messageText.text);
		Assert.False(m.touchFillter.activeSelf);
		Host.MouseUp(0);
		Frames(1);
		// Setting the id by hand lets the Star tab send its request, and its unparsable reply
		// brings the error back.
		EventRankingManager.eventId = 7;
		Tab(m, "Star");
		Frames(1);
		Assert.True(m.messageWindow.activeSelf);
		Assert.Equal("Network error", m.messageText.text);
		Assert.False(m.touchFillter.activeSelf);
	}

	[Fact]
	public void CheckEventSetsTheEventIdOrMinusOne(){
		// CheckEvent resets a stale id to -1 when there is no reply, and takes 7 once the event
		// reply exists.
		EventRankingManager.eventId = 5;
		EventRankingManager.CheckEvent();
		Frames(1);
		Assert.Equal(-1, EventRankingManager.eventId);
		Reply("LoadCurrentEvent", Info);
		EventRankingManager.CheckEvent();
		Frames(1);
		Assert.Equal(7, EventRankingManager.eventId);
	}

	[Fact]
	public void BackLoadsStageSelect(){
		EventRankingManager m = Screen();
		// The scene manager goes on MainManager's object and gets fade and filter sprites and a
		// fade time of 0.5.
		SceneManager2 scenes = MainManager.instance.gameObject.AddComponent<SceneManager2>();
		scenes.fadeSprite = Child<UISprite>(scenes.gameObject, "Fade");
		scenes.fillterSprite = Child<UISprite>(scenes.gameObject, "Filter");
		scenes.fadeTime = 0.5f;
		Frames(1);
		m.gameObject.SendMessage("TouchBackButton", null, SendMessageOptions.DontRequireReceiver);
		// Ten frames are given for the fade, and after them the stage select scene must be loaded.
		Frames(10);
		Assert.Equal("StageSelect000", Application.loadedLevelName);
	}
}
