/*
 * Component that only tags a GameObject with a ButtonType value.
 */
using UnityEngine;

public class TorrovanButton : MonoBehaviour {
	
	public ButtonType Type = ButtonType.None;
}
