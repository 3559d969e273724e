using UnityEngine;
using System;

/// <summary>
/// Covers the screen while SceneManager swaps its scene objects: the fade-out raises the sprite's
/// alpha over fadeTime, the fade-in lowers it; each then tells Global.scene it is finished.
/// </summary>
public class LoadManager : MonoBehaviour {

	public UISprite sprite;
	public float fadeTime = 0.5f;

	float fadeTimer;
	Action updateFunc;

	void Update(){

		if(updateFunc != null){
			updateFunc();
		}
	}

	public void StartFadeOut(){

		fadeTimer = 0;
		updateFunc = UpdateFadeOut;
	}

	public void StartFadeIn(){

		fadeTimer = fadeTime;
		updateFunc = UpdateFadeIn;
	}

	void UpdateFadeOut(){

		fadeTimer = Math.Min(fadeTimer + Time.deltaTime, fadeTime);
		sprite.alpha = fadeTimer / fadeTime;

		if(fadeTimer < fadeTime){
			return;
		}

		updateFunc = null;
		Global.scene.FinishFadeOut();
	}

	void UpdateFadeIn(){

		fadeTimer = Math.Max(fadeTimer - Time.deltaTime, 0);
		sprite.alpha = fadeTimer / fadeTime;

		if(fadeTimer > 0){
			return;
		}

		updateFunc = null;
		Global.scene.FinishFadeIn();
	}
}
