using UnityEngine;

public class InputName : MonoBehaviour
{
	public TextMesh textMesh;
	public UILabel uiLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateInput();
	}

	/// <summary>
	/// Copies the label text to the TextMesh every frame, so the mesh always mirrors the label.
	/// </summary>
	private void UpdateInput()
	{
		textMesh.text = uiLabel.text;
	}
}
