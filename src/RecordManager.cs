/*
 * Builds a records screen with two tabs. One tab lists play time, login and cleared-stage counts;
 * the other lists trophies that are lit or dimmed by thresholds on the same saved values. Each
 * list is made by cloning a template row for each entry and stacking the clones downward by a
 * fixed height, after which the template is hidden. Start runs InitTab, InitRecord and InitTrophy
 * in that order. Update then rewrites the first record row with the running play time. RecordIndex
 * is the row component that holds the title and value labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RecordIndex : MonoBehaviour 
{
	/// <summary>
	/// These labels are filled by RecordManager.AddRecordIndex, and the first row's valueText is
	/// rewritten every frame.
	/// </summary>
	public UILabel titleText;
	public UILabel valueText;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
public class RecordManager : MonoBehaviour 
{
	Vector3 tempVec;
	// ドラッグ用カメラ
	public Camera draggableCamera;
	// タブ用
	public GameObject recordTabFilter;
	public GameObject trophyTabFilter;
	public GameObject recordWindow;
	public GameObject trophyWindow;
	
	// レコード・トロフィ表示用
	private bool recordWindowFlag = false;
	
	// レコード用
	public RecordIndex recordIndexOriginal;
	/// <summary>
	/// This is the vertical distance between record rows; row i sits i * recordIndexHeight below
	/// the template.
	/// </summary>
	public float recordIndexHeight;
	/// <summary>
	/// Holds the clones in creation order; the template itself is not in this list.
	/// </summary>
	private List<RecordIndex> recordIndexList = new List<RecordIndex>();
	
	// トロフィー用
	public TrophyIndex trophyIndexOriginal;
	public float trophyIndexHeight;
	private List<TrophyIndex> trophyIndexList = new List<TrophyIndex>();
	
	/// <summary>
	/// The sprite translation runs in Awake, before Start builds any rows.
	/// </summary>
	void Awake ()
	{
		MainManager.instance.AllSpriteTranslationJapanese();
	}
	
	// Use this for initialization
	void Start () 
	{
		// InitRecord must run before the first Update, because UpdateRecord reads the first row
		// that InitRecord creates.
		InitTab();
		InitRecord();
		InitTrophy();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateRecord();
	}
	
	#region Tab
	// 初期化
	private void InitTab()
	{
		// recordWindowFlag starts false, so this first call passes the early return and shows the
		// record tab.
		SwitchTab("Record");
	}
	// 切り替え
	private void SwitchTab(string tabName)
	{
		// The drag camera is reset before the early return, so even tapping the current tab
		// scrolls back to the start.
		draggableCamera.transform.localPosition = Vector3.zero;
		
		// 押されたタブに応じるフラグを弄る(押されたタブが押されている状態だったら帰る！)
		switch(tabName)
		{
		// レコード
		case "Record":
			if(recordWindowFlag)
				return;
			recordWindowFlag = true;
			break;
			
		case "Trophy":
			if(!recordWindowFlag)
				return;
			recordWindowFlag = false;
			break;
		}
		
		// レコード
		if(recordWindowFlag)
		{
			// The selected tab's filter is hidden and the other tab's filter is shown. The
			// matching window is shown and the other window is hidden.
			if(recordTabFilter.activeSelf)
				recordTabFilter.SetActive(false);
			if(!trophyTabFilter.activeSelf)
				trophyTabFilter.SetActive(true);
		}
		else
		{
			if(!recordTabFilter.activeSelf)
				recordTabFilter.SetActive(true);
			if(trophyTabFilter.activeSelf)
				trophyTabFilter.SetActive(false);
		}
		
		if(!recordWindowFlag)
		{
			if(recordWindow.activeSelf)
				recordWindow.SetActive(false);
			if(!trophyWindow.activeSelf)
				trophyWindow.SetActive(true);
		}
		else
		{
			if(!recordWindow.activeSelf)
				recordWindow.SetActive(true);
			if(trophyWindow.activeSelf)
				trophyWindow.SetActive(false);
		}
	}
	#endregion
	
	#region Record
	// 初期化
	private void InitRecord()
	{
		// 生成時に邪魔
		if(!recordIndexOriginal.gameObject.activeSelf)
			recordIndexOriginal.gameObject.SetActive(true);
		
		// プレイ時間
		AddRecordIndex("Play time", TimeSpan.FromSeconds((int)SaveData.instance.data.playTime).ToString());
		// ログイン数
		AddRecordIndex("Logins", SaveData.instance.data.loginTotal.ToString());
		// クリアしたステージ
		AddRecordIndex("Clear stage", SaveData.instance.data.stageStars.Count.ToString());
		
		// 表示する必要がないのでいらなぁいずぇん
		if(recordIndexOriginal.gameObject.activeSelf)
			recordIndexOriginal.gameObject.SetActive(false);
		
		// Y座標を再設定
		for(int i = 0; i < recordIndexList.Count; ++i)
		{
			// Rows are stacked after all of them are added. With a height of 40, rows 0, 1 and 2
			// sit 0, 40 and 80 below the template.
			tempVec = recordIndexList[i].transform.localPosition;
			tempVec.y = recordIndexOriginal.transform.localPosition.y - i * recordIndexHeight;
			recordIndexList[i].transform.localPosition = tempVec;
		}
	}
	// ブッカーの様に更新
	private void UpdateRecord()
	{
		// プレイ時間
		recordIndexList[0].valueText.text = TimeSpan.FromSeconds((int)MainManager.instance.playTimeTotal).ToString();
	}
	// インデックス追加
	private void AddRecordIndex(string titleText, string valueText)
	{
		// Cloning happens while the template is active, so the clone starts active and stays
		// visible after InitRecord hides the template.
		GameObject prefab = Instantiate(recordIndexOriginal.gameObject) as GameObject;
		RecordIndex recordIndex = prefab.GetComponent<RecordIndex>();
		recordIndex.transform.parent = recordIndexOriginal.transform.parent;
		recordIndex.transform.localPosition = recordIndexOriginal.transform.localPosition;
		recordIndex.transform.localScale = recordIndexOriginal.transform.localScale;
		
		recordIndex.titleText.text = titleText;
		recordIndex.valueText.text = valueText;
		
		// Rows are appended in call order, so the play-time row, added first, is index 0.
		// UpdateRecord overwrites it every frame with MainManager's running total: 3725 seconds
		// shows as 01:02:05, and 90000 seconds as 1.01:00:00.
		recordIndexList.Add(recordIndex);
	}
	#endregion
	#region Trophy
	// 初期化
	private void InitTrophy()
	{
		// 生成時に邪魔
		if(!trophyIndexOriginal.gameObject.activeSelf)
			trophyIndexOriginal.gameObject.SetActive(true);
		
		// プレイ時間
		AddTrophyIndex("1 hour play",  SaveData.instance.data.playTime >= 60.0d * 60.0d);
		// Thresholds are in seconds of saved play time, for example 60 * 60 * 3 = 10800 for three
		// hours. Each of the three groups adds 15 rows, 45 in all.
		AddTrophyIndex("3 hour play",  SaveData.instance.data.playTime >= 60.0d * 60.0d * 3.0d);
		AddTrophyIndex("5 hour play",  SaveData.instance.data.playTime >= 60.0d * 60.0d * 5.0d);
		AddTrophyIndex("7 hour play",  SaveData.instance.data.playTime >= 60.0d * 60.0d * 7.0d);
		AddTrophyIndex("10 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 10.0d);
		AddTrophyIndex("15 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 15.0d);
		AddTrophyIndex("20 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 20.0d);
		AddTrophyIndex("30 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 30.0d);
		AddTrophyIndex("40 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 40.0d);
		AddTrophyIndex("50 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 50.0d);
		AddTrophyIndex("60 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 60.0d);
		AddTrophyIndex("75 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 75.0d);
		AddTrophyIndex("100 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 100.0d);
		AddTrophyIndex("150 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 150.0d);
		AddTrophyIndex("300 hour play", SaveData.instance.data.playTime >= 60.0d * 60.0d * 300.0d);
		// ログイン
		AddTrophyIndex("3 logins",  SaveData.instance.data.loginTotal >= 3);
		// Login trophies compare the saved login total, and they are checked only once, when the
		// screen starts.
		AddTrophyIndex("5 logins",  SaveData.instance.data.loginTotal >= 5);
		AddTrophyIndex("10 logins", SaveData.instance.data.loginTotal >= 10);
		AddTrophyIndex("20 logins", SaveData.instance.data.loginTotal >= 20);
		AddTrophyIndex("30 logins", SaveData.instance.data.loginTotal >= 30);
		AddTrophyIndex("50 logins", SaveData.instance.data.loginTotal >= 50);
		AddTrophyIndex("100 logins", SaveData.instance.data.loginTotal >= 100);
		AddTrophyIndex("150 logins", SaveData.instance.data.loginTotal >= 150);
		AddTrophyIndex("200 logins", SaveData.instance.data.loginTotal >= 200);
		AddTrophyIndex("300 logins", SaveData.instance.data.loginTotal >= 300);
		AddTrophyIndex("400 logins", SaveData.instance.data.loginTotal >= 400);
		AddTrophyIndex("500 logins", SaveData.instance.data.loginTotal >= 500);
		AddTrophyIndex("600 logins", SaveData.instance.data.loginTotal >= 600);
		AddTrophyIndex("750 logins", SaveData.instance.data.loginTotal >= 750);
		AddTrophyIndex("1000 logins", SaveData.instance.data.loginTotal >= 1000);
		// ステージ
		AddTrophyIndex("3 stage clear",  SaveData.instance.data.stageStars.Count >= 3);
		// Stage trophies count the entries in stageStars, which is the same count shown as Clear
		// stage.
		AddTrophyIndex("5 stage clear",  SaveData.instance.data.stageStars.Count >= 5);
		AddTrophyIndex("10 stage clear", SaveData.instance.data.stageStars.Count >= 10);
		AddTrophyIndex("15 stage clear", SaveData.instance.data.stageStars.Count >= 15);
		AddTrophyIndex("20 stage clear", SaveData.instance.data.stageStars.Count >= 20);
		AddTrophyIndex("30 stage clear", SaveData.instance.data.stageStars.Count >= 30);
		AddTrophyIndex("40 stage clear", SaveData.instance.data.stageStars.Count >= 40);
		AddTrophyIndex("50 stage clear", SaveData.instance.data.stageStars.Count >= 50);
		AddTrophyIndex("60 stage clear", SaveData.instance.data.stageStars.Count >= 60);
		AddTrophyIndex("70 stage clear", SaveData.instance.data.stageStars.Count >= 70);
		AddTrophyIndex("80 stage clear", SaveData.instance.data.stageStars.Count >= 80);
		AddTrophyIndex("100 stage clear", SaveData.instance.data.stageStars.Count >= 100);
		AddTrophyIndex("110 stage clear", SaveData.instance.data.stageStars.Count >= 110);
		AddTrophyIndex("120 stage clear", SaveData.instance.data.stageStars.Count >= 120);
		AddTrophyIndex("150 stage clear", SaveData.instance.data.stageStars.Count >= 150);
		
		// 表示する必要がないのでいらなぁいずぇん
		if(trophyIndexOriginal.gameObject.activeSelf)
			trophyIndexOriginal.gameObject.SetActive(false);

		// Y座標を再設定
		for(int i = 0; i < trophyIndexList.Count; ++i)
		{
			tempVec = trophyIndexList[i].transform.localPosition;
			tempVec.y = trophyIndexOriginal.transform.localPosition.y - i * trophyIndexHeight;
			trophyIndexList[i].transform.localPosition = tempVec;
		}
	}
	// インデックス追加
	private void AddTrophyIndex(string titleText, bool trophyFlag)
	{
		GameObject prefab = Instantiate(trophyIndexOriginal.gameObject) as GameObject;
		TrophyIndex trophyIndex = prefab.GetComponent<TrophyIndex>();
		trophyIndex.transform.parent = trophyIndexOriginal.transform.parent;
		trophyIndex.transform.localPosition = trophyIndexOriginal.transform.localPosition;
		trophyIndex.transform.localScale = trophyIndexOriginal.transform.localScale;
		
		trophyIndex.titleText.text = titleText;
		// Earned trophies are drawn opaque white, and locked ones are drawn with alpha 0.3.
		trophyIndex.trophy.color = trophyFlag ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.3f);
		
		trophyIndexList.Add(trophyIndex);
	}
	#endregion
}
