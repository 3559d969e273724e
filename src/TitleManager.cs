/*
 * Holds the title screen's handlers and a serializable CallMethod helper that forwards a string to
 * a named method on a target GameObject. TitleManager's Start sets the stage number to -1 and
 * applies the Japanese sprite translation. Its private handlers open the settings window, mark the
 * ranking as opened from the title, or quit the application.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CallMethod
{
	public GameObject target;
	public string methodName;
	public string stringParam;
	
	public CallMethod(){}
	
	public CallMethod(GameObject target, string methodName, string stringParam)
	{
		this.target = target;
		this.methodName = methodName;
		this.stringParam = stringParam;
	}
	
	
	public void Send()
	{
		this.Send(this.stringParam);
	}
	
	public void Send(string stringParam)
	{
		if(target != null)
		{
			// SendMessage reaches every script on the target that has a method with this name.
			// DontRequireReceiver means a missing method raises no error, and a null target sends
			// nothing.
			target.SendMessage(methodName, stringParam, SendMessageOptions.DontRequireReceiver);
		}
	}
}
public class TitleManager : MonoBehaviour 
{
	// 広告誘導用(左が左ボタン、右が右ボタン)
	public GameObject asterAndGameFeatLeft;
	public GameObject asterAndGameFeatRight;
	
	public Setting setting;
	
	void Awake () 
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		InitStageData();
		
		InitAdvertisement();
		
		// 全言語対応ラベルの対応(手動)
		MainManager.instance.AllSpriteTranslationJapanese();
	}
	
	// Update is called once per frame
	void Update () 
	{
    }
	
	// ステージデータ初期化(タイトルからどっか行くの前提)
	private void InitStageData()
	{
		StageData.stageNumber = -1;
	}

	
	//----------------------------アドバートイズメント----------------------------
	
	//---広告初期化----------------
	private void InitAdvertisement()
	{
	}
	
	// Advertisement無効関連
	private void InitAsterAndGameFeat()
	{
	}

	//---広告表示----------------
	private void OpenAdvertisement()
	{
	}
	
	// more gamesを開いた時に呼ばれます
	private void StartMorePage()
	{
	}
	
	// more gamesを閉じた時に呼ばれます
	private void FinishMorePage()
	{
	}
	//----------------------------アドバートイズメントここまで----------------------------
	
	// 設定を開く
	private void OpenSetting()
	{
		setting.window.openFlag = true;
	}
	
	// ランキングを表示するとネ
	private void SetRankingToTitle()
	{
		// Cleared so that the ranking screen's back button returns to the title instead of the
		// stage select scene.
		MainManager.instance.stageSelectToRankingFlag = false;
	}
	
	
	// ポジティブ
	private void Positive()
	{
		MainManager.instance.ApplicationQuit();
	}
}
