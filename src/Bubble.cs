using UnityEngine;

public class Bubble : MonoBehaviour {

	public UISprite sprite;
	public UISprite diamondSprite;
	public int bubbleColor;
	// A bubble that carries a fish.
	public bool diamondFlag;
}
