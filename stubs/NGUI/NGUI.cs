// Stand-in for the NGUI toolkit: the widgets these scripts set, kept as plain values. Nothing
// is drawn; a click on a button is the message "OnClick" sent to its object.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour {

	public Color color = Color.white;
	public int depth;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {

	public string text;
}

public class UISprite : UIWidget {

	public string spriteName;
}

public class UIPanel : MonoBehaviour {

	public Vector4 clipRange;
}

public class UIInput : MonoBehaviour {

	public string text;
}

public class UIRoot : MonoBehaviour {

	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public static class NGUITools {

	// Sends the message to every active object.
	public static void Broadcast(string funcName){
		foreach(GameObject gameObject in GameObject.all.ToArray()){
			gameObject.SendMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
