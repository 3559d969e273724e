/*
 * Fades a full-screen sprite and loads Unity scenes asynchronously, kept alive across loads as a
 * single DontDestroyOnLoad instance. updateFunc picks each frame's step: fade-in at start and
 * after a load, fade-out after Load, idle otherwise. Load starts the load with activation held
 * back; when the fade-out ends it sets sceneChangeTiming, letting LoadCoroutine activate the
 * scene, wait, clear nextSceneName and fade in.
 */
using UnityEngine;
using System;
using System.Collections;

public class SceneManager2 : MonoBehaviour {
	
	
	
	public UISprite fadeSprite;
	public UISprite fillterSprite;
	
	public float fadeTime;
	
	float fadeTimer;
	Action updateFunc;
	
	public static SceneManager2 instance{

		get;
		private set;
	}
	
	string nextSceneName;
	
	AsyncOperation asyncOperation;
	
	void Start(){
		
		if(instance != null){

			// Destroy(this) removes only this component from a duplicate, not its GameObject.
			Destroy(this);
			return;
		}

		instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		updateFunc = UpdateFadein;
		
		fadeTimer = fadeTime;
		
		if(! fadeSprite){
			
			Debug.LogError("fadeSprite");
		}
	}
	
	void Update(){
		
		updateFunc();
	}
	
	void UpdateDummy(){
		
		
	}
	
	void UpdateFadeout(){
		
		fadeTimer += Time.deltaTime;
		
		Color c = fadeSprite.color;
		// Alpha is fadeTimer / fadeTime: with fadeTime 0.5, 0.25 s in gives 0.5.
		c.a = fadeTimer / fadeTime;
		fadeSprite.color = c;
		fillterSprite.alpha = c.a;
		
		if(fadeTimer < fadeTime){
			return;
		}
		
		fadeTimer = fadeTime;
		
		updateFunc = UpdateDummy;
		
		sceneChangeTiming = true;
	}
	
	void UpdateFadein(){
		
		fadeTimer -= Time.deltaTime;
		
		Color c = fadeSprite.color;
		c.a = fadeTimer / fadeTime;
		fadeSprite.color = c;
		fillterSprite.alpha = c.a;
		
		if(fadeTimer > 0){
			return;
		}
		
		fadeTimer = 0;
		updateFunc = UpdateDummy;
	}
		
	public void Load(string sceneName){
		
		// Ignored while a load is pending until LoadCoroutine clears nextSceneName.
		if(!string.IsNullOrEmpty(nextSceneName)){
			return;
		}
		
		nextSceneName = sceneName;
		StartCoroutine(LoadCoroutine());
		updateFunc = UpdateFadeout;
	}
	
	bool sceneChangeTiming;
	
	public IEnumerator LoadCoroutine(){
		
		asyncOperation = Application.LoadLevelAsync(nextSceneName);
		asyncOperation.allowSceneActivation = false;
		
		while(!sceneChangeTiming){
			yield return null;
		}
		
		sceneChangeTiming = false;
		asyncOperation.allowSceneActivation = true;
		
		while(!asyncOperation.isDone){
			yield return null;
		}
		
		nextSceneName = null;
		updateFunc = UpdateFadein;
	}
	
}
