// Stand-in for NGUI (the Unity UI add-on): not NGUI itself, a small headless replacement with only
// the members the game's scripts use. Grid layout, a scrolled panel and the spring that eases it.
using UnityEngine;

/// <summary>Lays its active children out in rows of maxPerLine (0: one row), cellWidth by cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform child in transform)
		{
			if (child == null || !child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

/// <summary>
/// A panel the user drags: Drag moves it along the axes of scale, and letting go (Press(false))
/// calls onDragFinished.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	public void Press(bool pressed)
	{
		if (pressed) StopSpring();
		else if (onDragFinished != null) onDragFinished();
	}

	public void Drag(Vector2 delta)
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x + delta.x * scale.x, p.y + delta.y * scale.y, p.z);
	}

	/// <summary>Back to the start of the contents (0 on the axes it scrolls along).</summary>
	public void ResetPosition()
	{
		StopSpring();
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(scale.x != 0f ? 0f : p.x, scale.y != 0f ? 0f : p.y, p.z);
	}

	void StopSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
}

/// <summary>While enabled, eases its panel's local position to target, then switches itself off.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 p = transform.localPosition;
		float t = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		p = Vector3.Lerp(p, target, t);
		if ((p - target).magnitude < 0.01f)
		{
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}
