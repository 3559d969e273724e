/*
 * Runs the in-game tutorial for stage 1 and stage 2 in normal world mode. Start picks a per-frame
 * handler and registers callbacks with the bubble and stage-mode managers, which call them when
 * the tutorial starts, after a collect finishes and when the stage is cleared. Each step
 * spotlights bubbles by raising their sprite depth to 21 and pushing the rest to 4, then
 * broadcasts "Refresh". The count field ties the callbacks to the per-frame handler that moves
 * stage 1 to its second step. On clear, a user-action request is sent when the save holds few star
 * entries.
 */
using UnityEngine;
using System;

using ObveZa.MonoBehaviour.WWW.Json;

public class Tutorial : MonoBehaviour {
	////////////////////////////////////////
	public class Localization {
		public enum Country {
			Japan = 0,
		};
		/// <summary>
		/// Only Japan fills text, so for any other country text stays null and Text returns null.
		/// </summary>
		string[] text;
		public Localization(Country country) {
			switch(country) {
			case Country.Japan	:	Japan();	break;
			default	:	break;
			}
		}
		public string[] Text { get {return text;} }
		void Japan () {
			text = new string[] {
				"",
				"",
			};
		}
	};
	////////////////////////////////////////
	public StageModeManager stageModeManager;
	public BubbleManager bubbleManager;
	public MessageWindow messageWindow;

	public GameObject fillter;

	Vector3 vecTemp;

	/// <summary>
	/// Number of finished collects in stage 1; reaching 1 ends the first step.
	/// </summary>
	int count = 0;

	JsonOperation operation;

	/// <summary>
	/// Called by Update every frame; it starts as UpdateDummy so Update never calls a null delegate
	/// when neither stage tutorial applies.
	/// </summary>
	Action updateFunc;
	
	void Start() {
		updateFunc = UpdateDummy;
		messageWindow.openFlag = false;
		// Each init returns early unless its stage number matches, so at most one of them sets up
		// handlers.
		InitStage001();
		InitStage002();
	}

	void Update () {
		updateFunc ();
	}

	void UpdateDummy() {}

	void InitStage001() {
		if(StageData.stageNumber != 1) return;
		if(WorldManager.worldMode != WorldManager.WORLD_MODE.NORMAL) return;

		updateFunc = UpdateStage001;
		messageWindow.openFlag = true;
		messageWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "バブルを3つ以上つなげましょう" : "Let's connect 3 or more bubbles.";
		// Targets are given as method-name strings, so renaming InitTutorial001,
		// ComboFinishStage001 or FinishStage001 means changing these strings too.
		bubbleManager.initTutorialCallMethodList.Add(new CallMethod(gameObject, "InitTutorial001", string.Empty));
		bubbleManager.collectFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishStage001", string.Empty));
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishStage001", string.Empty));
	}

	void InitTutorial001() {
		if(!messageWindow.openFlag) return;
		// Once count is 1 the second step owns the depths, so this highlight must not overwrite
		// them.
		if(count == 1) return;
		for(int ray = 0; ray < bubbleManager.rayBubbleTotal; ray ++) {
			bubbleManager.rayBubbles[ray].sprite.depth = 21;
		}
		bubbleManager.nextBubble.sprite.depth = 21;
		for(int y = 0; y < bubbleManager.bubbleTotalY; y ++) {
			for(int x = 0; x < bubbleManager.bubbleTotalX; x ++) {
				// Bubbles matching the next bubble's color go to depth 21 and all others to 4,
				// showing the player what to connect.
				if(bubbleManager.nextBubble.bubbleColor == bubbleManager.bubbles[y, x].bubbleColor) {
					bubbleManager.bubbles[y, x].sprite.depth = 21;
					bubbleManager.bubbles[y, x].diamondSprite.depth = 21;
				}
				else {
					bubbleManager.bubbles[y, x].sprite.depth = 4;
					bubbleManager.bubbles[y, x].diamondSprite.depth = 4;
				}
			}
		}
	}

	void UpdateStage001() {
		if(stageModeManager.resultFlag) return;
		// ComboFinishStage001 raises count, and switching updateFunc here makes
		// InitUpdateStage001_02 run once.
		if(count >= 1) {
			InitUpdateStage001_02();
			updateFunc = UpdateStage001_02;
			return;
		}
	}

	void InitUpdateStage001_02() {
		if(stageModeManager.resultFlag) return;
		for(int y = 0; y < bubbleManager.bubbleTotalY; y ++) {
			for(int x = 0; x < bubbleManager.bubbleTotalX; x ++) {
				// The second step spotlights bubbles with diamondFlag set instead of matching
				// colors.
				if(bubbleManager.bubbles[y, x].diamondFlag) {
					bubbleManager.bubbles[y, x].sprite.depth = 21;
					bubbleManager.bubbles[y, x].diamondSprite.depth = 21;
				}
				else {
					bubbleManager.bubbles[y, x].sprite.depth = 4;
					bubbleManager.bubbles[y, x].diamondSprite.depth = 4;
				}
			}
		}
		messageWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "お魚さんを落としましょう" : "Let's drop the fish's.";
	}

	void UpdateStage001_02() {
		// A click while the window is open closes it and returns every sprite to depth 4.
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0)) {
			messageWindow.openFlag = false;
			for(int ray = 0; ray < bubbleManager.rayBubbleTotal; ray ++) {
				bubbleManager.rayBubbles[ray].sprite.depth = 4;
			}
			bubbleManager.nextBubble.sprite.depth = 4;
			for(int y = 0; y < bubbleManager.bubbleTotalY; y ++) {
				for(int x = 0; x < bubbleManager.bubbleTotalX; x ++) {
					bubbleManager.bubbles[y, x].sprite.depth = 4;
					bubbleManager.bubbles[y, x].diamondSprite.depth = 4;
				}
			}
			NGUITools.Broadcast("Refresh");
		}
	}

	void JudgeTimingStage001() {
	}

	void ComboFinishStage001() {
		count ++;
		// Only the first collect triggers a refresh; later collects just raise count.
		if(count == 1) {
			NGUITools.Broadcast("Refresh");
		}
	}

	void FinishStage001() {
		// With 0 or 1 stageStars entries the action is sent with category 1; with 2 or more it is
		// skipped.
		if (SaveData.instance.data.stageStars.Count <= 1) {
			operation = JsonManager.Create ("https://lb2.service.example/bubbleshooter3web/rest/history/insertUserAction", new string[] { "device_id", Global.deviceId, "action_category", "1" });
			operation.Start ();
		}
	}

	void InitStage002() {
		if(StageData.stageNumber != 2) return;
		if(WorldManager.worldMode != WorldManager.WORLD_MODE.NORMAL) return;

		updateFunc = UpdateStage002;
		messageWindow.openFlag = true;
		messageWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "バブルを交換しましょう" : "Let's replace the bubble.";
		bubbleManager.initTutorialCallMethodList.Add(new CallMethod(gameObject, "InitTutorial002", string.Empty));
		// One method serves both lists, so it rechecks swapFlag each call: before a swap it
		// spotlights the next two bubbles, and after one it lowers them and closes the window.
		bubbleManager.collectFinishCallMethodList.Add(new CallMethod(gameObject, "InitTutorial002", string.Empty));
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishStage002", string.Empty));
	}

	void InitTutorial002() {
		if(!messageWindow.openFlag) return;
		if(!bubbleManager.swapFlag) {
			bubbleManager.nextBubble.sprite.depth = 21;
			bubbleManager.nextNextBubble.sprite.depth = 21;
		}
		else {
			bubbleManager.nextBubble.sprite.depth = 4;
			bubbleManager.nextNextBubble.sprite.depth = 4;
			messageWindow.openFlag = false;
			NGUITools.Broadcast("Refresh");
		}
	}

	void UpdateStage002() {
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0)) {
		}
	}

	void FinishStage002() {
		// Same rule as stage 1 with the limit raised to 2 and category 2.
		if (SaveData.instance.data.stageStars.Count <= 2) {
			operation = JsonManager.Create ("https://lb2.service.example/bubbleshooter3web/rest/history/insertUserAction", new string[] { "device_id", Global.deviceId, "action_category", "2" });
			operation.Start ();
		}
	}
}
