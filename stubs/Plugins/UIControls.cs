// Stand-in for NGUI (the Unity UI add-on): not NGUI itself, a small headless replacement with only
// the members the game's scripts use. The controls react to the messages a click or press sends
// to their object (OnClick, OnPress(bool), OnHover(bool)) and pass changes on by SendMessage.
using UnityEngine;

/// <summary>A 0..1 slider; a change sends functionName(float) to eventReceiver.</summary>
public class UISlider : MonoBehaviour
{
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	/// <summary>More than 1: the value snaps to that many evenly spaced steps.</summary>
	public int numberOfSteps;
	/// <summary>The length, in local units, the thumb travels along x from 0 to 1.</summary>
	public Vector2 fullSize = new Vector2(200f, 20f);

	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (thumb != null)
			{
				Vector3 p = thumb.localPosition;
				thumb.localPosition = new Vector3(v * fullSize.x, p.y, p.z);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// A tick box. Checking one of a radio group (same radioButtonRoot) unchecks the others; a change
/// sends functionName(bool) to eventReceiver (its own object when none is given).
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	/// <summary>The state applied when it starts; isChecked set before then lands here.</summary>
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	/// <summary>Shown (alpha 1) while checked, hidden (alpha 0) otherwise.</summary>
	public UISprite checkSprite;

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (!mStarted) startsChecked = value;
			else if (value || radioButtonRoot == null) Set(value);
		}
	}

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mChecked = !startsChecked;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (state == mChecked) return;
		mChecked = state;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
			{
				if (cb == this || cb.radioButtonRoot != radioButtonRoot) continue;
				if (cb.mStarted) cb.Set(false);
				else cb.startsChecked = false;
			}
		}
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A button that can be switched off: while off, its collider and its messages are off.</summary>
public class UIButton : MonoBehaviour
{
	bool mEnabled = true;

	public bool isEnabled
	{
		get { Collider c = collider; return mEnabled && (c == null || c.enabled); }
		set
		{
			mEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
		}
	}
}

/// <summary>Swaps its sprite's name as the button is hovered, pressed or switched off.</summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	void Start() { Show(normalSprite); }
	void OnHover(bool isOver) { Show(isOver ? hoverSprite : normalSprite); }
	void OnPress(bool pressed) { Show(pressed ? pressedSprite : normalSprite); }

	void Show(string sprite)
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) sprite = disabledSprite;
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}
}

/// <summary>
/// Forwards a click (or a press) of its object as functionName to target (its own object when
/// none is given). This is how the screen buttons reach their handlers.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick = 0, OnPress = 3 }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed) { if (isPressed && trigger == Trigger.OnPress) Send(); }

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Plays clip when its object is clicked.</summary>
public class UIButtonSound : MonoBehaviour
{
	public AudioClip clip;

	void OnClick()
	{
		if (enabled && clip != null) AudioSource.PlayClipAtPoint(clip, transform.position, 1f);
	}
}

/// <summary>A text field; its label shows the text, or defaultText while the text is empty.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";
	string mDefault = "";

	public string text { get { return mText; } set { mText = value ?? ""; Refresh(); } }
	public string defaultText { get { return mDefault; } set { mDefault = value ?? ""; Refresh(); } }

	void Refresh()
	{
		if (label != null) label.text = mText.Length > 0 ? mText : mDefault;
	}
}
