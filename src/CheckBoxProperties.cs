using UnityEngine;

/// <summary>
/// The id of a tick box in a list (the solo campaign's tutorials) and whether it is ticked.
/// </summary>
public class CheckBoxProperties : MonoBehaviour
{
	public int ID;

	public bool IsCurrentlySelected()
	{
		return GetComponent<UICheckbox>().isChecked;
	}
}
