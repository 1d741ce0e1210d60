// Stand-in for NGUI (the Unity UI add-on): not NGUI itself, a small headless replacement with only
// the members the game's scripts use. The tweens, and NGUI's two helper classes.
using UnityEngine;

/// <summary>
/// While enabled, moves a value from `from` to `to` over duration seconds (game time), starting
/// delay seconds after it is enabled, then switches itself off. Enabling a finished tween, or
/// Reset, starts it again.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;

	bool mStarted;
	bool mDone;
	float mTime;

	/// <summary>Back to the beginning: the value returns to `from` and the run restarts.</summary>
	public void Reset()
	{
		mStarted = false;
		mDone = false;
		Sample(0f);
	}

	void Update()
	{
		if (!mStarted || mDone)
		{
			mStarted = true;
			mDone = false;
			mTime = -delay;
		}
		mTime += Time.deltaTime;
		if (mTime < 0f) return;
		float f = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
		Sample(f);
		if (f >= 1f)
		{
			mDone = true;
			enabled = false;
		}
	}

	/// <summary>Applies the value at factor (0 = from, 1 = to).</summary>
	protected abstract void Sample(float factor);
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the alpha of the widget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	/// <summary>The widget's alpha (kept here when the object has no widget).</summary>
	public float alpha
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : mAlpha; }
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void Sample(float factor) { alpha = Mathf.Lerp(from, to, factor); }
}

public static class NGUITools
{
	/// <summary>
	/// Gives go a BoxCollider (its own one if it has one) that covers the widgets on it and below it.
	/// A widget's scale is its size; Left/Right pivots put it right/left of its position.
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			float left = w.pivot == UIWidget.Pivot.Left ? 0f : w.pivot == UIWidget.Pivot.Right ? -1f : -0.5f;
			Vector3 a = ToParent(w.transform, go.transform, new Vector3(left, -0.5f, 0f));
			Vector3 b = ToParent(w.transform, go.transform, new Vector3(left + 1f, 0.5f, 0f));
			Vector3 lo = new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), 0f);
			Vector3 hi = new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), 0f);
			min = any ? new Vector3(System.Math.Min(min.x, lo.x), System.Math.Min(min.y, lo.y), 0f) : lo;
			max = any ? new Vector3(System.Math.Max(max.x, hi.x), System.Math.Max(max.y, hi.y), 0f) : hi;
			any = true;
		}
		box.center = (min + max) * 0.5f;
		box.size = max - min;
		return box;
	}

	/// <summary>A point in t's space in the space of root, an ancestor of t (rotation ignored).</summary>
	static Vector3 ToParent(Transform t, Transform root, Vector3 p)
	{
		for (; t != null && t != root; t = t.parent)
		{
			Vector3 s = t.localScale;
			p = t.localPosition + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}
		return p;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}

public static class NGUIDebug
{
	/// <summary>Writes text to the log.</summary>
	public static void Log(string text) { Debug.Log(text); }
}
