/*
 * Exposes a public UICheckbox array, assignable in the Unity inspector.
 */
using UnityEngine;

public class UICheckBoxContainer : MonoBehaviour
{
	public UICheckbox[] CheckBoxes;
}
