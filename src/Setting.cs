/*
 * A component that only holds a settings message window.
 */
using UnityEngine;

public class Setting : MonoBehaviour {

	public MessageWindow window;
}
