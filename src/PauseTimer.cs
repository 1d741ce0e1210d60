using System.Linq;
using UnityEngine;

public class PauseTimer : MonoBehaviour
{
	private enum State {
		On,
		Off,
		Unknown
	};

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to this object; the static
	/// methods dereference it, so they need a live instance.
	/// </summary>
	public static PauseTimer Instance;

	public UISlider ProgressBar;

	public Collider Lock;

	public TweenColor BackgroundTween;

	public TweenScale tween;

	/// <summary>
	/// Static timer state is shared by every instance and outlives the object that set it.
	/// </summary>
	private static float _elapsedTime;
	private static float _duration;
	private static float _progress;

	private static State _state = State.Off;
	private UIPanel _panel;


	private void OnDestroy() {
		if (Instance == this)
		{
			Instance = null;
			DebugLayer.SendLog("[OnDestroy] PauseTimer <scrPads>", DebugLayer.MessagePriority.LEVEL_ALL);
		}
	}
		
	private void Awake() {
		Instance = this;
		_panel = GetComponent <UIPanel>();
		_panel.enabled = false;
	}

	/// <summary>
	/// The time is in seconds of scaled game time, since Update adds Time.deltaTime.
	/// </summary>
	public static void StartCountingDown(int time) {
		_elapsedTime = 0;
		_duration = time;
		_state = State.On;
		Instance.Lock.enabled = false;
		Instance.RestoreTweens();
		PauseTimer.Show();
	}

	private void RestoreTweens() {
		tween.Reset();
		tween.enabled = true;
		BackgroundTween.enabled = false;
		BackgroundTween.GetComponent<UIWidget>().color = BackgroundTween.from;
	}

	private void Update()
	{
		// Phase 3 stalls the countdown without changing state. FreezeTime also stalls it, because
		// deltaTime is then zero.
		if ((_state == State.Off) || (TowerDefense.GetPhase() == 3))
		{
			return;
		}

		_elapsedTime += Time.deltaTime;

		// For example, duration 10 with 8 seconds elapsed gives 0.8, which passes the 0.75
		// threshold below.
		_progress = Mathf.Clamp01(_elapsedTime / _duration);
		ProgressBar.sliderValue = _progress;

		if (_progress > 0.75f)
		{
			// The enabled flag acts as a latch, so the clip plays once per crossing of 0.75 rather
			// than every frame.
			if (BackgroundTween.enabled == false)
			{
				BackgroundTween.enabled = true;

				if (TowerDefense.GetPhase() == 2)
				{
					AudioManager.PlayClip(Resources.Load ("Planning/test5") as AudioClip);
				}
			}
		}
		else
		{
			if (BackgroundTween.enabled == true)
			{
				BackgroundTween.enabled = false;
			}
		}

		// Exact equality is reliable because Clamp01 returns exactly 1 once elapsed time reaches
		// the duration.
		if (_progress == 1f)
		{
			_state = State.Off;
			_progress = 0f;
			DebugLayer.SendLog("Timer end of phase", DebugLayer.MessagePriority.LEVEL_2);
			TowerDefense.OnPhaseEnd(false);
		}
	}

	public void OnPause()
	{
		if (_state == State.On) {
			TowerDefense.Pause();
		}
	}

	public static float GetProgress()
	{
		// A destroyed or missing instance converts to false, giving 0.
		return (Instance ? _progress : 0.0f);
	}

	public static void Off()
	{
		// While the panel is hidden, the call is ignored, so only Show lets On resume.
		if (Instance._panel.enabled == false) {
			return;
		}
		_state = State.Off;
	}

	public static void On()
	{
		if (Instance._panel.enabled == false) {
			return;
		}
		_state = State.On;
	}

	public static void FadeOut()
	{
		// Overwrites every child sprite colour, discarding any earlier tint.
		UISprite[] widgets = PauseTimer.Instance.gameObject.GetComponentsInChildren<UISprite>();
		foreach (UISprite widget in widgets) {
			widget.color = Color.grey;
		}
	}

	public static void FadeIn()
	{
		UISprite[] widgets = PauseTimer.Instance.gameObject.GetComponentsInChildren<UISprite>();
		foreach (UISprite widget in widgets) {
			widget.color = Color.white;
		}
	}

	public static void FreezeTime()
	{
		Time.timeScale = 0.0f;
		PauseTimer.Instance.IsFreezed = true;
	}

	public static void UnFreezeTime()
	{
		Time.timeScale = 1.0f;
		PauseTimer.Instance.IsFreezed = false;
	}

	public static void Hide() {
		Instance._panel.enabled = false;
		_state = State.Off;
	}

	public static void Show() {
		Instance._panel.enabled = true;
	}

	public static bool IsOff() {
		return (_state == State.Off);
	}

	public bool IsFreezed
	{
		set;
		get;
	}
}
