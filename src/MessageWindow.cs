using UnityEngine;

/// <summary>
/// A window with one label: text is what the label shows, openFlag whether the window is shown.
/// </summary>
public class MessageWindow : MonoBehaviour {

	public GameObject window;
	public UILabel label;

	public string text {
		get { return label.text; }
		set { label.text = value; }
	}

	public bool openFlag {
		get { return window.activeSelf; }
		set { window.SetActive(value); }
	}

	public void Open(){

		openFlag = true;
	}
}
