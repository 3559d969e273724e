using UnityEngine;

/// <summary>
/// A button: a click while onClickFlag is set sends its CallMethod and closes its window.
/// </summary>
public class TouchMessage : MonoBehaviour {

	public bool onClickFlag = true;
	public CallMethod callMethod;
	public MessageWindow window;

	void OnClick(){

		if(!onClickFlag){
			return;
		}

		callMethod.Send();

		if(window != null){
			window.openFlag = false;
		}
	}
}
