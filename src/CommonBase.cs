/*
 * A MonoBehaviour base that declares a constructor and empty handlers for Unity's lifecycle,
 * application, mouse, trigger and collision messages. Unity calls these handlers by name, and
 * every body here does nothing.
 */
using UnityEngine;

/// <summary>
/// Project:common - MonoBehaviour基底クラス
/// Class :プロジェクト共通 - MonoBehaviour基底クラス
/// </summary>
public class CommonBase : MonoBehaviour 
{
	#region Unityメソッド群
	public CommonBase() {}
	void Awake() {}
	void Start() {}
	void Update() {}
	void LateUpdate() {}
	void FixedUpdate() {}
	void OnDestroy() {}
	void OnEnable() {}
	void OnDisable() {}
	void OnApplicationPause(bool pause) {}
	void OnApplicationFocus (bool focus) {}
	void OnApplicationQuit () {}
	void OnMouseEnter () {}
	void OnMouseOver () {}
	void OnMouseExit () {}
	void OnMouseDown () {}
	void OnMouseUp () {}
	void OnMouseUpAsButton () {}
	void OnMouseDrag () {}
	void OnTriggerEnter () {}
	void OnTriggerExit () {}
	void OnTriggerStay () {}
	void OnCollisionEnter () {}
	void OnCollisionExit () {}
	void OnCollisionStay () {}
	void OnControllerColliderHit () {}
	#endregion
}
