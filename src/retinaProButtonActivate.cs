/*
 * On click, shows or hides the target and, when showing it, makes its widgets pixel-perfect.
 */
using UnityEngine;

public class retinaProButtonActivate : MonoBehaviour
{
    void OnClick()
    {
		if (target != null)
		{
			NGUITools.SetActive(target, state);
			if (state == true)
				retinaProUtil.refreshWidgetPixelPerfect(target);
		}
    }
	
	public GameObject target;
	public bool state = true;
}
