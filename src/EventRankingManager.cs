/*
 * Drives the event screen's three tabs: how-to information, star ranking and rewards. Selecting a
 * tab shows the other tabs' filters, hides their content, and sends a JSON web request whose
 * success callback fills the tab from cloned template rows and shows it. The information request
 * also sets the static eventId, which the ranking and reward requests need; CheckEvent can set it
 * without this screen. A shared message window shows a blocking "Loading..." while a request runs
 * and a dismissable error on failure.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventRankingManager : MonoBehaviour
{
	#region Constant
	private const int indexMax = 100;

	/// <summary>
	/// Vertical spacing between cloned ranking rows, in local units.
	/// </summary>
	private const float indexHeight = 90;

	/// <summary>
	/// Vertical spacing between cloned reward rows.
	/// </summary>
	private const float rewardIndexHeight = 105;

	/// <summary>
	/// Max serves as "no tab selected", so the first SwitchTab call and retries after a failure are
	/// not skipped.
	/// </summary>
	private enum TabMode
	{
		HowTo,
		Star,
		Gift,
		Max,
	}
	#endregion

	private Vector3 vecTemp;

	public UISprite howToSprite;

	public UISprite rankSprite;

	public UISprite giftSprite;

	public RankingIndex indexOriginal;

	public RankList rankList;

	public GameObject howToFilter;

	public GameObject giftFilter;

	public GameObject starFilter;

	/// <summary>
	/// Clones made from indexOriginal; they are destroyed and rebuilt on every ranking load.
	/// </summary>
	private List<RankingIndex> indexList = new List<RankingIndex>();

	private JsonOperation operation;

	/// <summary>
	/// Caller's own rank from the last ranking response; zero or less is shown as out of range.
	/// </summary>
	public int selfRank = -1;

	public GameObject rankingListGameObject;

	public UILabel selfRankLabel;

	/// <summary>
	/// Upper bound on how many ranking entries are read, e.g. 250 entries yield at most 200 rows.
	/// </summary>
	private int rankMax = 200;

	public GameObject messageWindow;

	public UILabel messageText;

	/// <summary>
	/// While active, taps do not close the message window; it is inactive only while an error
	/// message is shown.
	/// </summary>
	public GameObject touchFillter;

	private TabMode tabMode = TabMode.Max;

	public EventInformation EventInfo;

	private JsonOperation operationInformation;

	public GameObject informationWindow;

	public UILabel informationLabel;

	public EventReward eventReward;

	private JsonOperation operationReward;

	public GameObject rewardWindow;

	public UILabel rewardLabel;

	public RewardIndex rewardIndexOriginal;

	/// <summary>
	/// Static, so it outlives this component; below zero means no current event and makes the
	/// ranking and reward tabs fail without a request.
	/// </summary>
	public static int eventId = -1;

	/// <summary>
	/// Reward row clones, cleared before each reward request.
	/// </summary>
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();

	void Awake()
	{
	}

	void Start()
	{
		MainManager.instance.AllSpriteTranslationJapanese();

		StartIndexList();
		StartTab();
		StartMessageWindow();
	}

	void Update()
	{
		UpdateMessageWindow();
	}

	private void StartIndexList()
	{
	}

	/// <summary>
	/// Rebuilds the ranking rows from rankList: old clones are destroyed, the template is activated
	/// so that clones start active, one clone is made per entry with a nonzero score, and the
	/// template is hidden again.
	/// </summary>
	public void CreateIndexList()
	{
		for (int i = 0; i < indexList.Count; i++) {
			indexList[i].gameObject.SetActive(false);
			ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		}

		indexList.Clear();
		if(!indexOriginal.gameObject.activeSelf)
		 indexOriginal.gameObject.SetActive(true);

		Debug.Log("なっ子" + rankList.EventUserRankDtoList.Length);

		int max = Math.Min(rankMax, rankList.EventUserRankDtoList.Length);

		for (int i = 0; i < max; i++) {

			// Zero-score entries get no row, but the shown rank keeps the entry's position: scores
			// 50, 0, 30 give rows "1th" and "3th" with no gap between them.
			if (rankList.EventUserRankDtoList[i].userValue == 0) {
				continue;
			}

			GameObject l_gameObject = Instantiate(indexOriginal.gameObject) as GameObject;
			l_gameObject.transform.parent = indexOriginal.transform.parent;
			l_gameObject.transform.localPosition = indexOriginal.transform.localPosition;
			l_gameObject.transform.localScale = indexOriginal.transform.localScale;

			// row counts only the rows made so far, so it drives placement while i drives the rank
			// text.
			int row = indexList.Count;
			indexList.Add(l_gameObject.GetComponent<RankingIndex>());

			if (rankList.EventUserRankDtoList[i] != null) {
				indexList[row].playerName.text = rankList.EventUserRankDtoList[i].userName;
				indexList[row].rank.text = (i + 1).ToString() + "th";
				indexList[row].date.text = string.Empty;
				indexList[row].point.text = "★" + rankList.EventUserRankDtoList[i].userValue.ToString();
				indexList[row].country.text = rankList.EventUserRankDtoList[i].countryCode;
				indexList[row].countrySprite.spriteName = rankList.EventUserRankDtoList[i].countryCode.ToLower();
			}

			vecTemp = indexList[row].transform.localPosition;
			// Each row sits indexHeight below the previous one, e.g. row 2 is 180 under the
			// template.
			vecTemp.y = indexOriginal.transform.localPosition.y - (row * indexHeight);
			indexList[row].transform.localPosition = vecTemp;
		}

		indexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks Japanese or default tab artwork, hides the reward template so that only its clones
	/// show, and opens the how-to tab.
	/// </summary>
	private void StartTab()
	{
		howToSprite.spriteName = MainManager.instance.GetLanguageIsJapanese() ? "ev_how_jp" : "ev_how";
		rankSprite.spriteName = MainManager.instance.GetLanguageIsJapanese() ? "ev_rank_jp" : "ev_rank";
		giftSprite.spriteName = MainManager.instance.GetLanguageIsJapanese() ? "ev_gift_jp" : "ev_gift";

		if (rewardIndexOriginal.gameObject.activeSelf) {
			rewardIndexOriginal.gameObject.SetActive(false);
		}

		SwitchTab("HowTo");
	}

	/// <summary>
	/// Reselecting the current tab returns at once, so no request is repeated; the failure handlers
	/// rely on this and then set tabMode to Max so the next tap reloads.
	/// </summary>
	private void SwitchTab(string tabName)
	{
		switch (tabName) {

		case "HowTo":
			if (tabMode == TabMode.HowTo) {
				return;
			}

			tabMode = TabMode.HowTo;
			hideOtherTab(howToFilter);
			LoadWebDataInformation();
			break;

		case "Star":
			if (tabMode == TabMode.Star) {
				return;
			}
			
			tabMode = TabMode.Star;
			hideOtherTab(starFilter);
			LoadWebDataStar();
			break;

		case "Gift":
			if (tabMode == TabMode.Gift) {
				return;
			}
			
			tabMode = TabMode.Gift;
			hideOtherTab(giftFilter);
			LoadWebDataReward();
			break;
		}
	}

	/// <summary>
	/// Every tab except mainObject gets its filter shown and its content window hidden, and
	/// mainObject's own filter is hidden. The chosen tab's content is shown only when its request
	/// succeeds.
	/// </summary>
	private void hideOtherTab(GameObject mainObject)
	{
		if(mainObject != howToFilter)
		{	
			if (!howToFilter.activeSelf) {
				howToFilter.SetActive(true);
			}

			if(informationWindow.activeSelf)
			{
				informationWindow.SetActive(false);
			}
		}

		if(mainObject != starFilter)
		{	
			if (!starFilter.activeSelf) {
				starFilter.SetActive(true);
			}

			if (rankingListGameObject.activeSelf) {
				rankingListGameObject.SetActive(false);
			}
		}

		if(mainObject != giftFilter)
		{
			if (!giftFilter.activeSelf) {
				giftFilter.SetActive(true);
			}

			if(rewardWindow.activeSelf)
			{
				rewardWindow.SetActive(false);
			}
		}

		if (mainObject.activeSelf) {
			mainObject.SetActive(false);
		}
	}

	#region Ranking DB Connect
	/// <summary>
	/// Requests the ranking for eventId and this device; with no known event it reports failure
	/// without sending anything. The touch filter keeps the loading message up until a callback
	/// closes it.
	/// </summary>
	private void LoadWebDataStar()
	{
		if (eventId < 0) {
			LoadWebDataFailure();
			return;
		}

		operation = JsonManager.Create
			(
				"https://api.example/bubbleshooter3web/rest/battle/LoadEventUserRank",
				LoadWebDataSuccess,
				LoadWebDataFailure,
				new string[]{
					"device_id", Global.deviceId,
					"event_id", eventId.ToString(),
					"type_id", "4",
				});
		
		operation.Start();
		OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataSuccess()
	{
		// A null parse result is handled the same way as a network failure.
		if(operation.GetJson<RankList>() == null)
		{
			LoadWebDataFailure();
			return;
		}
		
		rankList = operation.GetJson<RankList>();

		selfRank = rankList.SelfUserRankDto.userRank;

		if(MainManager.instance.GetLanguageIsJapanese())
		{
			// A positive rank is printed after the color tag, e.g. rank 7; zero or below shows
			// out-of-range text instead.
			if (selfRank > 0) {
				selfRankLabel.text = "現在の順位 : " + "[2222FF]" + selfRank + "位";	
			}
			else {
				selfRankLabel.text = "現在の順位 : " + "[2222FF]" + "圏外";
			}
		}
		else
		{
			if (selfRank > 0) {
				selfRankLabel.text = "Your rank : " + "[2222FF]" + selfRank;
			}
			else {
				selfRankLabel.text = "Your rank : " + "[2222FF]" + "out of range";
			}
		}

		if(!rankingListGameObject.activeSelf) {
			rankingListGameObject.SetActive(true);
		}

		operation = null;
		
		CreateIndexList();
		
		CloseMessageWindow();
	}

	/// <summary>
	/// Shows a dismissable error. SwitchTab returns at once because this tab is already current,
	/// and the reset to Max lets the user retry by tapping the tab again.
	/// </summary>
	private void LoadWebDataFailure()
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("Star");
		tabMode = TabMode.Max;
	}

	private void StartMessageWindow()
	{
		CloseMessageWindow();
	}

	/// <summary>
	/// Closes the window on a mouse-button release only while the touch filter is off, that is, for
	/// error messages.
	/// </summary>
	private void UpdateMessageWindow()
	{
		if (!touchFillter.activeSelf) {
			if (Input.GetMouseButtonUp(0)) {
				CloseMessageWindow();
			}
		}
	}

	/// <summary>
	/// A true fillterFlag blocks tap-to-close for loading messages; false lets the next release
	/// dismiss the window.
	/// </summary>
	private void OpenMessageWindow(string message, bool fillterFlag)
	{
		if (!messageWindow.activeSelf) {
			messageWindow.SetActive(true);
		}

		if (touchFillter.activeSelf != fillterFlag) {
			touchFillter.SetActive(fillterFlag);
		}

		messageText.text = message;
	}

	/// <summary>
	/// Returns the touch filter to active, its default state, so Update stops watching for taps.
	/// </summary>
	private void CloseMessageWindow()
	{
		if (messageWindow.activeSelf) {
			messageWindow.SetActive(false);
		}

		if (!touchFillter.activeSelf) {
			touchFillter.SetActive(true);
		}
	}
	#endregion

	#region Infomation DB Connect
	/// <summary>
	/// Fetches the current event for this device; it needs no eventId and is the usual way eventId
	/// gets set.
	/// </summary>
	private void LoadWebDataInformation()
	{
		operationInformation = JsonManager.Create
			(
				"https://api.example/bubbleshooter3web/rest/battle/LoadCurrentEvent",
				LoadWebDataInformationSuccess,
				LoadWebDataInformationFailure,
				new string[]{
					"device_id", Global.deviceId
				});

		operationInformation.Start();
		OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataInformationSuccess()
	{
		if (operationInformation.GetJson<EventInformation>() == null) {
			LoadWebDataInformationFailure();
			return;
		}
		
		EventInfo = operationInformation.GetJson<EventInformation>();

		operationInformation = null;

		CloseMessageWindow();

		if(MainManager.instance.GetLanguageIsJapanese())
		{
			// Each description heading is added only when that text is non-null; a null text
			// concatenates as empty, so its blank lines remain.
			informationLabel.text = 
				EventInfo.EventInfoBean.eventName + "\n\n"
			  + "◆イベント期間:\n"
			  + EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n"
			  + (EventInfo.EventInfoBean.description01 != null ? "◆説明:\n" : string.Empty) + EventInfo.EventInfoBean.description01 + "\n\n"
			  + (EventInfo.EventInfoBean.description02 != null ? "◆ルール:\n" : string.Empty) + EventInfo.EventInfoBean.description02 + "\n\n"
			  + (EventInfo.EventInfoBean.description03 != null ? "◆注意事項:\n" : string.Empty) + EventInfo.EventInfoBean.description03 + "\n\n";	
		}
		else
		{
			informationLabel.text = 
				EventInfo.EventInfoBean.eventNameEn + "\n\n"
			  + "Event period:\n"
			  + EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n"
			  + (EventInfo.EventInfoBean.description01En != null ? "◆Information:\n" : string.Empty) + EventInfo.EventInfoBean.description01En + "\n\n"
			  + (EventInfo.EventInfoBean.description02En != null ? "◆Rule:\n" : string.Empty) + EventInfo.EventInfoBean.description02En + "\n\n"
			  + (EventInfo.EventInfoBean.description03En != null ? "◆Notes:\n" : string.Empty) + EventInfo.EventInfoBean.description03En + "\n\n";
		}

		if (!informationWindow.activeSelf) {
			informationWindow.SetActive(true);
		}

		// Stores the event id statically so that the ranking and reward tabs can request data for
		// it.
		eventId = EventInfo.EventInfoBean.eventId;
	}

	/// <summary>
	/// Same recovery as the ranking failure, for the how-to tab.
	/// </summary>
	private void LoadWebDataInformationFailure()
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("HowTo");
		tabMode = TabMode.Max;
	}
	#endregion

	#region Reward DB Connect
	/// <summary>
	/// Old reward rows are destroyed before the request, so after a failure the reward list stays
	/// empty.
	/// </summary>
	private void LoadWebDataReward()
	{
		if (eventId < 0) {
			LoadWebDataRewardFailure();
			return;
		}

		for (int i = 0; i < rewardIndexList.Count; i++) {
			Destroy(rewardIndexList[i].gameObject);
		}

		rewardIndexList.Clear();

		operationReward = JsonManager.Create
			(
				"https://api.example/bubbleshooter3web/rest/battle/LoadEventRewards",
				LoadWebDataRewardSuccess,
				LoadWebDataRewardFailure,
				new string[]{
					"device_id", Global.deviceId,
					"event_id", eventId.ToString(),
				});
		
		operationReward.Start();
		OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataRewardSuccess()
	{
		if (operationReward.GetJson<EventReward>() == null) {
			LoadWebDataRewardFailure();
			return;
		}
		
		eventReward = operationReward.GetJson<EventReward>();
		operationReward = null;
		
		CloseMessageWindow();
		CreateRewardIndex(eventReward);
		
		if (!rewardWindow.activeSelf) {
			rewardWindow.SetActive(true);
		}
	}

	private void LoadWebDataRewardFailure()
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("Gift");
		tabMode = TabMode.Max;
	}

	/// <summary>
	/// Clones rewardIndexOriginal once per reward entry, stacking the clones rewardIndexHeight
	/// apart, and fills in the count, point range, localized name and an icon chosen by present
	/// category.
	/// </summary>
	private void CreateRewardIndex(EventReward data)
	{
		// Range wording depends on language: English gives "Rank.1 ～ 10", while Japanese puts its
		// suffix after each number.
		string ancestryWord = MainManager.instance.GetLanguageIsJapanese() ? string.Empty : "Rank.";
		string subordinateWord = MainManager.instance.GetLanguageIsJapanese() ? "位" : string.Empty;

		for (int i = 0; i < data.EventRewardBeanList.Length; i++) {
			RewardIndex work = Instantiate(rewardIndexOriginal) as RewardIndex;
			work.transform.parent = rewardIndexOriginal.transform.parent;
			work.transform.localScale = rewardIndexOriginal.transform.localScale;
			work.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
			// The template was deactivated in StartTab, so each clone has to be activated here.
			work.gameObject.SetActive(true);
			work.id = data.EventRewardBeanList[i].id;
			work.presentType = data.EventRewardBeanList[i].presentCatId;
			work.elementVolume = data.EventRewardBeanList[i].presentVolume;
			work.getCountLabel.text = work.elementVolume.ToString();
			work.getRankLabel.text = ancestryWord + data.EventRewardBeanList[i].ptNeededStart.ToString() + subordinateWord + " ～ " + data.EventRewardBeanList[i].ptNeededEnd + subordinateWord ;

			if(MainManager.instance.GetLanguageIsJapanese())
			{
				work.itemNameLabel.text = data.EventRewardBeanList[i].description;
			}
			else
			{
				work.itemNameLabel.text = data.EventRewardBeanList[i].descriptionEn;
			}

			// presentCatId is cast to BuyButton.Category to pick the icon sprite.
			switch ((BuyButton.Category)work.presentType) {
			case BuyButton.Category.ContinueTicket:
				work.icon.spriteName = "ball";
				break;
				
			case BuyButton.Category.LifeUp:
				work.icon.spriteName = "life";
				break;
				
			case BuyButton.Category.StarBubble:
				work.icon.spriteName = "block_26_1";
				break;
				
			case BuyButton.Category.LifeLimitPlus:
				work.icon.spriteName = "add_life";
				break;
				
			case BuyButton.Category.BombBubble:
				work.icon.spriteName = "block_18_1";
				break;
				
			case BuyButton.Category.AllColorBubble:
				work.icon.spriteName = "block_19_1";
				break;
				
			case BuyButton.Category.SameColorBubble:
				work.icon.spriteName = "block_22_1";
				break;
				
			case BuyButton.Category.Diamond_1:
				work.icon.spriteName = "diamond";
				break;
				
			case BuyButton.Category.StageUnlock:
				work.icon.spriteName = "frame_6_1";
				break;
				
			case BuyButton.Category.DifficultStageUnlock:
				work.icon.spriteName = "frame_6_6";
				break;
				
			case BuyButton.Category.WednesdayEventStageUnlock:
				work.icon.spriteName = "frame_6_7";
				break;
			// An unknown category keeps the template's icon and replaces the item name with a
			// not-supported message.
			default :
				work.itemNameLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "バージョン未対応" : "Version not supported";
				break;
			}

			rewardIndexList.Add(work);
		}
	}
	#endregion


	#region BackButton
	/// <summary>
	/// Returns to the stage-select scene.
	/// </summary>
	private void TouchBackButton()
	{
		SceneManager2.instance.Load("StageSelect000");
	}
	#endregion

	#region CheckEvent

	/// <summary>
	/// Kept apart from the screen's own operations so that CheckEvent works without an
	/// EventRankingManager instance.
	/// </summary>
	private static JsonOperation operationCheckEvent;

	/// <summary>
	/// Static check for a current event that only updates eventId and opens no windows.
	/// </summary>
	static public void CheckEvent()
	{
		operationCheckEvent = JsonManager.Create
			(
				"https://api.example/bubbleshooter3web/rest/battle/LoadCurrentEvent",
				CheckEventSuccess,
				CheckEventFailure,
				new string[]{
					"device_id", Global.deviceId
				});

		operationCheckEvent.Start();
	}
	
	static private void CheckEventSuccess()
	{
		// On a null parse, eventId keeps its previous value.
		if (operationCheckEvent.GetJson<EventInformation>() == null) {
			return;
		}
		
		EventInformation EventInfo = operationCheckEvent.GetJson<EventInformation>();
		
		operationCheckEvent = null;

		eventId = EventInfo.EventInfoBean.eventId;
	}
	
	/// <summary>
	/// A failed request clears eventId, so the ranking and reward tabs fail until an event is
	/// loaded again.
	/// </summary>
	static private void CheckEventFailure()
	{
		eventId = -1;
	}
	#endregion

	#region JSON

	/// <summary>
	/// JSON shapes for the ranking response: the caller's own entry plus the ordered list of ranked
	/// users.
	/// </summary>
	[Serializable]
	public class RankList
	{
		public SelfRank SelfUserRankDto;
		public EventUserRankList[] EventUserRankDtoList;

		[Serializable]
		public class SelfRank
		{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public int userValue;
		}

		[Serializable]
		public class EventUserRankList
		{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;	
			public int userValue;
		}
	}

	/// <summary>
	/// JSON shape of the current-event response; this class reads only eventId, the two names, the
	/// ttl date strings and the paired descriptions from it.
	/// </summary>
	[Serializable]
	public class EventInformation
	{
		public EventInfoDto EventInfoBean;
		
		[Serializable]
		public class EventInfoDto
		{
			public int eventId;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;

			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
		}
	}

	/// <summary>
	/// JSON shape of the reward list; each entry gives a point range, a present category and
	/// volume, and localized descriptions.
	/// </summary>
	[Serializable]
	public class EventReward
	{
		public EventRewardDto[] EventRewardBeanList;
		
		[Serializable]
		public class EventRewardDto
		{
			public int id;
			public string eventId;
			public int rankingCatId;
			public int rankingStatus01;
			public int ptNeededStart;
			public int ptNeededEnd;
			public int presentCatId;
			public int presentId;
			public int presentVolume;
			public string description;
			public string descriptionEn;
		}
	}

	#endregion
}
