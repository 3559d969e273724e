/*
 * Swaps between scene root objects behind a loading fade. At start every registered SceneObject is
 * parented under this manager and disabled, then the first scene comes from the develop override
 * or the scene field, with None meaning Title. SceneChange only stores the target and starts the
 * loader's fade-out; FinishFadeOut activates the matching object and starts the fade-in, and
 * FinishFadeIn hides the loader.
 */
using UnityEngine;
using System;

public class SceneManager : MonoBehaviour {

	[Serializable]
	public class SceneObject{

		public Scene scene;
		public GameObject gameObject;

		public SceneObject(GameObject gameObject, Scene scene){
			this.gameObject = gameObject;
			this.scene = scene;
		}

		/// <summary>
		/// Returns this entry's object when its scene matches, otherwise null.
		/// </summary>
		public GameObject IsChange(Scene scene){

			if(this.scene != scene){
				return null;
			}

			return gameObject;
		}
	}

	[Serializable]
	public class Develop{

		public bool isDevelop;
		public Scene scene;

		public Develop(bool isDevelop, Scene scene){

			this.isDevelop = isDevelop;
			this.scene = scene;
		}
	}

	[Serializable]
	public enum Scene{
		None,
		Main,
		Title,
		Game,
		Ranking,
	}

	public Develop develop;

	public SceneObject[] sceneObject;

	public Scene scene;

	public const Scene INIT_SCENE = Scene.Title;

	public LoadManager load;

	void Awake(){

		// Set in Awake so Global.scene is ready before other Start methods run.
		Global.scene = this.gameObject.GetComponent<SceneManager>();
	}

	void Start(){
		InitSceneObject();
	}

	void InitSceneObject(){

		if(sceneObject == null){
			return;
		}

		for(int i=0;i<sceneObject.Length;i++){
			if(sceneObject[i] != null){
				sceneObject[i].gameObject.transform.parent = transform;
				sceneObject[i].gameObject.SetActive(false);
			}
		}

		// With develop unset no scene is chosen at start.
		if(develop != null && !develop.isDevelop){
			if(scene == Scene.None){
				scene = Scene.Title;
			}

			SceneChange(scene);
		}
		else if(develop != null && develop.isDevelop){
			if(develop.scene == Scene.None){
				develop.scene = Scene.Title;
			}

			SceneChange(develop.scene);
		}
	}

	public void SceneChange(Scene scene){

		// Without a loader nothing changes, not even the stored scene.
		if(load == null){
			return;
		}

		load.gameObject.SetActive(true);
		load.StartFadeOut();

		this.scene = scene;
	}

	void SetScene(){

		if(sceneObject == null){
			return;
		}
		
		for(int i=0;i<sceneObject.Length;i++){
			if(sceneObject[i] != null){
				GameObject c = sceneObject[i].IsChange(scene);
				if(c != null){
					ChangeSceneObject(c);

					scene = sceneObject[i].scene;
					return ;
				}
			}
		}
	}

	GameObject current;
	
	void ChangeSceneObject(GameObject gameObject){

		if(current != null){
			current.transform.parent = transform;
			// The outgoing object returns under the manager, shrunk to 0.0001 scale and disabled;
			// the incoming one moves to the scene root at full scale.
			current.transform.localScale = Vector3.one * 0.0001f;
			current.SetActive (false);
		}

		gameObject.transform.parent = null;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive (true);
		

		current = gameObject;
	}

	public void FinishFadeIn(){

		load.gameObject.SetActive(false);
	}
	
	public void FinishFadeOut(){

		SetScene();
		load.StartFadeIn();
	}
}
