/*
 * Shows a scrollable ranking list fetched from a web service, with tabs for a star or world
 * ranking, for today, yesterday or all time, and for a local list. Start selects today's star
 * ranking and calls SwitchTab, which updates the tab filters and sends a JSON request. The success
 * callback stores the reply and calls CreateIndexList, which clones a row template for each entry.
 * On failure an error is shown and the screen falls back to the star tab. The flags localFlag and
 * starRankingFlag, together with period, decide both the request and the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using ObveZa.MonoBehaviour.WWW.Json;

public class RankingManager : MonoBehaviour 
{
	// ========================================
	//　内部定義
	// ========================================
	// 表示期間
	private enum Period
	{
		All,
		Today,
		Yesterday,
	}
	// ========================================
	//　サーバ用
	// ========================================
	// フィールド
	[System.Serializable]
	public class RankList
	{
		[System.Serializable]
		public class Rank
		{
			public int rankNo;
			public int point;
			public string userName;
			public string countryCode;
			public string insertTime;
		}
		/// <summary>
		/// Filled from the JSON reply, or from saved scores when the local tab is on; in the local
		/// case rankNo is 0-based.
		/// </summary>
		public Rank[] rankList;
		public int selfRank;
	}
	// ========================================
	//　関数定義
	// ========================================
	// 定数定義
	private const int indexMax = 100;	// インデックス要素の生成数
	/// <summary>
	/// Row n sits indexHeight * n below the template, so the third row (n = 2) is 180 units lower.
	/// </summary>
	private const float indexHeight = 90.0f;	// インデックス間の距離
	// Y座標更新用
	private Vector3 vecTemp;
	// インデックスの元！
	public RankingIndex indexOriginal;
	// 位置情報操作用
	public UIPanel dragPanel;
	// インデックスの集合
	private List<RankingIndex> indexList = new List<RankingIndex>();	// 初期化は自分でやるのです
	// 現在のランキング情報（ローカルのものをこいつに書かれ、そのまま描画、南無！）
	public RankList rankList;
	// タブ用
	public GameObject localFilter;
	public GameObject worldFilter;
	public GameObject starFilter;
	public GameObject yesterdayFilter;
	public GameObject todayFilter;
	public GameObject allFillter;
	// 参照期間（スタートで設定される）
	private Period period;
	// 自分の順位
	private int selfRank = -1;
	// 説明文
	public GameObject periodGameobject;
	// ローカルフラグ
	private bool localFlag = false;
	// スター表示フラグ
	private bool starRankingFlag = false;
	// サーバ情報取得用
	JsonOperation	operation;
	// 自分の順位用
	public GameObject	selfRankGameObject;
	public UILabel		selfRankLabel;
	// 情報表示用
	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;
	// 名前編集
	public UIInput uiInput;
	
	void Awake ()
	{
		MainManager.instance.AllSpriteTranslationJapanese();
	}
	
	// Use this for initialization
	void Start ()
	{
		// インデックスの初期化
		StartIndexList();
		// タブの初期化
		StartTab();
		// メッセージの初期化
		StartMessageWindow();
		// ユーザ名の初期化
		StartUserName();
	}
	// Update is called once per frame
	void Update()
	{
		UpdateMessageWindow();
	}

	#region "IndexList"
	// 初期化
	private void StartIndexList()
	{
	}
	// もらったランキングデータをもとに生成
	public void CreateIndexList()
	{
		// 削除
		for(int i = 0; i < indexList.Count; ++i)
			ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		// Rows from the previous list are destroyed first, so each call rebuilds the list from
		// scratch.
		indexList.Clear();
		
		// 表示してたら生成するときに邪魔
		if(!indexOriginal.gameObject.activeSelf)
			indexOriginal.gameObject.SetActive(true);
		
		// ローカルは扱い変えます
		if(localFlag)
		{
			// In local mode the web reply is discarded, and the list is rebuilt from the saved
			// scores in the order GetScore returns them.
			rankList = new RankingManager.RankList();
			List<Tbl_Score> rankDataList = SaveData.instance.GetScore();
			rankList.rankList = new RankingManager.RankList.Rank[rankDataList.Count];
			
			for(int i = 0; i < rankDataList.Count; ++i)
			{
				rankList.rankList[i] = new RankingManager.RankList.Rank();
				rankList.rankList[i].countryCode = rankDataList[i].CountryCode; 
				rankList.rankList[i].insertTime = rankDataList[i].InsertTime; 
				rankList.rankList[i].point = rankDataList[i].Score; 
				rankList.rankList[i].userName = rankDataList[i].Name; 
				rankList.rankList[i].rankNo = i; 
			}
		}
		
		// ポイントに乗っける文字割り当て(マジカル)
		string pointStr = starRankingFlag? "★" : string.Empty;
		string pointPt = starRankingFlag? string.Empty : "pt";
		
		// 生成
		for(int i = 0; i < rankList.rankList.Length; ++i)
		{
			// 0だったら飛ばす
			if(rankList.rankList[i].point == 0)
				continue;
			
			// 生成
			GameObject prefab = Instantiate(indexOriginal.gameObject) as GameObject;
			// Clones share the template's parent, position and scale. The template was activated
			// above, so the clones start active; it is hidden again after the loop.
			prefab.transform.parent = indexOriginal.transform.parent;
			prefab.transform.localPosition = indexOriginal.transform.localPosition;
			prefab.transform.localScale = indexOriginal.transform.localScale;
			// The row position comes from indexList.Count rather than i, so skipped zero-point
			// entries leave no gap, while the rank label still uses i + 1. For example, points 50,
			// 0, 30 give rows at 0 and -90, labelled 1th and 3th.
			int row = indexList.Count;
			indexList.Add(prefab.GetComponent<RankingIndex>());
			// データを突っ込む
			if(rankList.rankList[i] != null)
			{
				indexList[row].playerName.text = rankList.rankList[i].userName;
				indexList[row].rank.text = (i + 1).ToString() + "th";
				indexList[row].date.text = rankList.rankList[i].insertTime;
				indexList[row].point.text = pointStr + rankList.rankList[i].point.ToString() + pointPt;
				indexList[row].country.text = rankList.rankList[i].countryCode;
				indexList[row].countrySprite.spriteName = rankList.rankList[i].countryCode.ToLower();
			}
			// Y座標を設定（自分へ移動するとこが無いので設定してしまう、南無！）
			vecTemp = indexList[row].transform.localPosition;
			vecTemp.y = indexOriginal.transform.localPosition.y - row * indexHeight;
			indexList[row].transform.localPosition = vecTemp;
		}
		// もう見せる必要が無いので非表示に（first-classのコンポーネントを消したかったのです…)
		indexOriginal.gameObject.SetActive(false);
	}
	#endregion
	
	#region "Tab"
	// Tabの処理
	// 初期化
	private void StartTab()
	{
		// 初期化(本日,★)
		period = Period.Today;
		starRankingFlag = true;
		// 中身読み込み(初回は★ランキング)
		SwitchTab(string.Empty);
	}
	// 切り替え
	private void SwitchTab(string tabName)
	{
		// 押されたタブに応じるフラグを弄る(押されたタブが押されている状態だったら帰る！)
		switch(tabName)
		{
		// ローカル	
		case "Local":
			// Each case returns early when its tab is already selected, so a repeated tap neither
			// refreshes the filters nor sends a new request.
			if(localFlag)
				return;
			localFlag = true;
			break;
			
		// Star and World clear localFlag, so they also leave the local list. Local keeps
		// starRankingFlag, which then decides which web list is requested.
		case "Star":
			if(starRankingFlag && !localFlag)
				return;
			starRankingFlag = true;
			localFlag = false;
			break;
			
		case "World":
			if(!starRankingFlag && !localFlag)
				return;
			starRankingFlag = false;
			localFlag = false;
			break;
		// 昨日
		case "Yesterday":
			// Period tabs are ignored while the local list is shown.
			if(localFlag || period == Period.Yesterday)
				return;
			period = Period.Yesterday;
			break;
		// 今日
		case "Today":
			if(localFlag || period == Period.Today)
				return;
			period = Period.Today;
			break;
		// 全て
		case "All":
			if(localFlag || period == Period.All)
				return;
			period = Period.All;
			break;
		// おかしな値が呼ばれたらネ
		default:
			// An unknown name, including the empty string passed by StartTab, changes no flag but
			// still refreshes the filters and reloads.
			break;
		}
		
		// ★
		if(starRankingFlag)
		{
			// A filter is active on every tab that is not selected. In star mode the period
			// explanation is hidden, and in world mode the own-rank display is hidden.
			if(starFilter.activeSelf)
				starFilter.SetActive(false);
			if(!worldFilter.activeSelf)
				worldFilter.SetActive(true);
			// 説明文消去
			if(periodGameobject.activeSelf)
				periodGameobject.SetActive(false);
		}
		else
		{
			if(!starFilter.activeSelf)
				starFilter.SetActive(true);
			if(worldFilter.activeSelf)
				worldFilter.SetActive(false);
			if(!periodGameobject.activeSelf)
				periodGameobject.SetActive(true);
			// 自分の順位非表示
			if(selfRankGameObject.activeSelf)
				selfRankGameObject.SetActive(false);
		}
		// ★以外の場合のフィルタ分け
		if(!starRankingFlag && period == Period.Yesterday)
		{
			if(yesterdayFilter.activeSelf)
				yesterdayFilter.SetActive(false);
		}
		else
		{
			if(!yesterdayFilter.activeSelf)
				yesterdayFilter.SetActive(true);
		}
		
		if(!starRankingFlag && period == Period.Today)
		{
			if(todayFilter.activeSelf)
				todayFilter.SetActive(false);
		}
		else
		{
			if(!todayFilter.activeSelf)
				todayFilter.SetActive(true);
		}
		
		if(!starRankingFlag && period == Period.All)
		{
			if(allFillter.activeSelf)
				allFillter.SetActive(false);
		}
		else
		{
			if(!allFillter.activeSelf)
				allFillter.SetActive(true);
		}
		
		// 中身変えます
		if(!starRankingFlag)
		{
			// Local mode also sends a web request here; its reply is replaced by the saved scores
			// in CreateIndexList.
			LoadWebData();
		}
		else
		{
			LoadWebDataStar();
		}
	}
	#endregion

	#region "Server"
	// Web読込み
	private void LoadWebData()
	{
		// The operation is kept in a field so the success callback can read its reply. The
		// arguments after the two callbacks are name-value pairs, and only this world request
		// carries the period.
		operation = JsonManager.Create(
			"https://ranking.example/bubbleshooter3web/rest/battle/loadRankingList",
			LoadWebDataSuccess,
			LoadWebDataFailure,
			"device_id", Global.deviceId,
			"country_code", Global.country,
            "period", ((int)period).ToString(),
            "sort_type", "2"
		);
		// The loading message opens with the touch filter active, which keeps UpdateMessageWindow
		// from closing it on a tap.
		operation.Start();
		
		// Loading
		OpenMessageWindow("Loading...", true);
	}
	private void LoadWebDataStar()
	{
		operation = JsonManager.Create(
			"https://ranking.example/bubbleshooter3web/rest/battle/loadStarRankingList",
			LoadWebDataSuccess,
			LoadWebDataFailure,
			"device_id",    Global.deviceId,
			"country_code", Global.country,
            "sort_type", "2"
		);
		operation.Start();
		
		// Loading
		OpenMessageWindow("Loading...", true);
	}
	// 成功
	private void LoadWebDataSuccess()
	{
		// A reply that does not parse is handled as a failure.
		if(operation.GetJson<RankList>() == null)
		{
			LoadWebDataFailure();
			return;
		}
		
		// Jsonのデータをもとにしたフィールド情報に変換
		rankList = operation.GetJson<RankList>();
		
		// 自分の順位を取得
		selfRank = rankList.selfRank;
		
		// 世界の★ランキングの場合は自分の順位を表示
		if(starRankingFlag)
		{
			// The own rank is shown only for the star ranking. A rank of 0 or less, or
			// getStageStarsNumAll() not above 0, shows the out-of-range text; [2222FF] is NGUI's
			// colour tag.
			if(MainManager.instance.GetLanguageIsJapanese(false))
			{
				if(selfRank > 0 && WorldManager.getStageStarsNumAll() > 0)
					selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
				else
					selfRankLabel.text = "現在の順位 : [2222FF]圏外";
			}
			else
			{
				if(selfRank > 0 && WorldManager.getStageStarsNumAll() > 0)
					selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
				else
					selfRankLabel.text = "Your rank : [2222FF]out of range";
			}
			
			if(!selfRankGameObject.activeSelf)
				selfRankGameObject.SetActive(true);
		}
		
		// サーバのスコア取得用
		operation = null;
		
		// 再初期化(本来だったらTabの処理で呼べば良いのですが、失敗したら呼ばないことになるのと、自分の処理の沼と化すので、ここに)	
		CreateIndexList();
		// メッセージ閉じる
		CloseMessageWindow();
		// ドラッグポジションリセット(ローカルリセットのときに鯉次んでいるドラッグパネル直すつもりで入れたけど、呼ぶのちょっと気持ち悪いネ)
		dragPanel.clipRange = new Vector4(dragPanel.clipRange.x, 15.0f, dragPanel.clipRange.z, dragPanel.clipRange.w);
		// Resetting the clip offset and the panel position moves the new list back to its starting
		// scroll position.
		dragPanel.transform.localPosition = Vector3.zero;
	}
	// 失敗
	private void LoadWebDataFailure()
	{
		// Passing false leaves the touch filter off, so a tap closes the error. The switch to Star
		// returns at once if the star tab was already showing, so a failing star request is not
		// retried.
		OpenMessageWindow("Network error", false);	// これで吹っ飛ぶだろという予測
		// 取得に失敗していたら★ランキングに
		SwitchTab("Star");
	}
	#endregion
	
	#region "Message"
	// メッセージウインドウ
	// 初期化
	private void StartMessageWindow()
	{
		CloseMessageWindow();
	}
	// 更新
	private void UpdateMessageWindow()
	{
		// 入力を受けて閉じる
		if(!touchFillter.activeSelf)
		{
			// A tap closes the window only while the touch filter is off, which happens only for
			// messages opened with fillterFlag false.
			if(Input.GetMouseButtonUp(0))
			{
				CloseMessageWindow();
			}
		}
	}
	// ウインドウ表示
	private void OpenMessageWindow(string message, bool fillterFlag)
	{
		if(!messageWindow.activeSelf)
			messageWindow.SetActive(true);
		if(touchFillter.activeSelf != fillterFlag)
			touchFillter.SetActive(fillterFlag);
		
		messageText.text = message;
	}
	// ウインドウを非表示し、ドラッグ出来るように
	private void CloseMessageWindow()
	{
		if(messageWindow.activeSelf)
			messageWindow.SetActive(false);
		// Closing turns the touch filter back on, so after this only a new error message lets a
		// tap close the window.
		if(!touchFillter.activeSelf)
			touchFillter.SetActive(true);
	}
	#endregion
	
	#region "UserName"
	// ユーザ名
	// 初期化
	private void StartUserName()
	{
		// バッドデータチェックとか存在しない設計…しかも勝手に上書き………情けない
		uiInput.text = SaveData.instance.data.userName;
	}
	// 保存
	private void SaveUserName()
	{
		// セーブしちゃいます
		SaveData.instance.data.userName = uiInput.text;
	    // The name is written to the save data and stored before MainManager.InitUserStatus is
	    // called.
	    SaveData.instance.Save();
		
		// インスタンスにも速やかに更新(イベントでやるべきだけど)
		MainManager.instance.InitUserStatus();
	}
	#endregion

	// 戻る
	private void TouchBackButton()
	{
		// Returns to the stage select scene when the ranking was opened from there, and to the
		// title otherwise; TitleManager clears this flag.
		if(MainManager.instance.stageSelectToRankingFlag)
			SceneManager2.instance.Load("StageSelect000");
		else
			SceneManager2.instance.Load("Title");
	}
}
