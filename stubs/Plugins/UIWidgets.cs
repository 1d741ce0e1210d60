// Stand-in for NGUI (the Unity UI add-on): not NGUI itself, a small headless replacement with only
// the members the game's scripts use. Widgets keep their state (text, sprite, colour, fill ...);
// nothing is drawn.
using UnityEngine;

/// <summary>Base of every drawn UI element: colour, depth, pivot and the material it is drawn with.</summary>
public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { Left = 3, Center = 4, Right = 5 }

	Color mColor = Color.white;
	Material mMaterial;
	protected Texture mTexture;

	public Color color { get { return mColor; } set { mColor = value; } }

	/// <summary>The alpha of color.</summary>
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get; set; }
	public Pivot pivot { get; set; } = Pivot.Center;

	/// <summary>The panel that draws this widget: the nearest UIPanel up the hierarchy, found by Update.</summary>
	public UIPanel panel { get; private set; }

	public virtual Material material { get { return mMaterial; } set { mMaterial = value; } }

	/// <summary>The material's texture when there is a material, else the texture given.</summary>
	public virtual Texture mainTexture
	{
		get { Material m = material; return m != null ? m.mainTexture : mTexture; }
		set
		{
			mTexture = value;
			Material m = material;
			if (m != null) m.mainTexture = value;
		}
	}

	/// <summary>Snaps position and size (the widget's scale is its size in pixels) to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(s.x)), Mathf.Max(1f, Mathf.Round(s.y)), 1f);
	}

	public void Update()
	{
		if (panel != null) return;
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) { panel = p; break; }
		}
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple = 0, Filled = 3 }
	public enum FillDirection { Horizontal = 0, Radial360 = 4 }

	float mFill = 1f;

	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
	public virtual Type type { get; set; }
	public FillDirection fillDirection { get; set; } = FillDirection.Radial360;
	/// <summary>How much of a Filled sprite shows, 0 to 1.</summary>
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
	public bool invert { get; set; }
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get; set; }
}

/// <summary>Draws one texture; gets a material of its own the first time one is asked for.</summary>
public class UITexture : UIWidget
{
	public override Material material
	{
		get
		{
			if (base.material == null)
			{
				base.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				base.material.mainTexture = mTexture;
			}
			return base.material;
		}
		set { base.material = value; }
	}
}

/// <summary>Draws the widgets below it; disabling it hides them.</summary>
public class UIPanel : MonoBehaviour { }

/// <summary>A sprite sheet that sprites are cut from.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>A bitmap font that labels are drawn with.</summary>
public class UIFont : MonoBehaviour { }
