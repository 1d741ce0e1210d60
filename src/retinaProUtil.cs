/*
 * Makes every widget under an object pixel-perfect, then passes each box collider's object below
 * it to NGUITools.AddWidgetCollider.
 */
using UnityEngine;

public static class retinaProUtil
{
	public static void refreshWidgetPixelPerfect(GameObject go)
	{
		// A null object does nothing.
		if (go == null)
			return;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets != null)
		{
			foreach (UIWidget item in widgets)
			{
				item.MakePixelPerfect();
			}
		}
		BoxCollider[] bcs = go.GetComponentsInChildren<BoxCollider>();
		if (bcs != null)
		{
			foreach (BoxCollider item in bcs)
			{
				NGUITools.AddWidgetCollider(item.gameObject);
			}
		}
	}
}
