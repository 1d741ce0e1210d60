using UnityEngine;

/// <summary>
/// Controls a two-panel curtain shown between waves. Update rescales it every frame to cover the
/// GUI camera's view. CurtainOpen and CurtainClose tween the two child panels along z, between 0
/// and ±1100, play a sound, and return the duration for the caller to wait on.
/// </summary>
public class TdNextWaveCurtain : MonoBehaviour 
{
	private UILabel _waveTxt;
	public GameObject _curtain1;
	public GameObject _curtain2;
    public Camera GuiCamera;
	private float _lockDuration = 1.5f;
    // эффекты
    public GameObject SmokeParticles;
    
	void Start ()
	{
		// Takes the first UILabel among the children, and SetWaveText writes to it, so Start must
		// run before SetWaveText.
		_waveTxt = GetComponentInChildren<UILabel>();
	}

    void Update()
    {
        // For example, an orthographic size of 5 on a 1920 × 1080 screen gives a height of 10 and
        // a width of about 17.78. Each axis is then divided by its fixed reference and enlarged by
        // 1%.
        float orthSize = GuiCamera.orthographicSize * 2;

        // constant size
        float w = (orthSize / Screen.height) * Screen.width;
        transform.localScale = new Vector3(w/2048*1.01f, 5, orthSize/1536*1.01f);
    }

    public void SetWaveText(string text)
    {
        _waveTxt.text = text;
    }

    public float CurtainLock()
    {
        // A fixed hold time that the caller waits on. It starts nothing.
        return _lockDuration;
    }

    public float CurtainOpen()
    {
        float openDuration = 1.75f;
        SmokeParticles.SetActive(false);
        // Needs at least two TweenPosition components in the children, and their order decides
        // which panel moves to -1100 and which to +1100.
        TweenPosition[] tweens = GetComponentsInChildren<TweenPosition>();
        AddTweenPosition(tweens[0], 0, -1100, openDuration);
        AddTweenPosition(tweens[1], 0, 1100, openDuration);
        AudioManager.PlayClip(Resources.Load("Global/curtainOpen") as AudioClip);
        return openDuration;
    }

    public float CurtainClose()
    {
        float closeDuration = 4f;
        TweenPosition[] tweens = GetComponentsInChildren<TweenPosition>();
        AddTweenPosition(tweens[0], -1100, 0, closeDuration);
        AddTweenPosition(tweens[1], 1100, 0, closeDuration);
        AudioManager.PlayClip(Resources.Load("Global/curtainClose") as AudioClip);
        return closeDuration;
    }

	private void AddTweenPosition(TweenPosition tween, int from, int to, float overTime)
	{
		tween.from = new Vector3(0,0,from);
		tween.to = new Vector3(0,0,to);
		tween.duration = overTime;
		// Resetting before enabling restarts the tween from the new from value instead of its last
		// position.
		tween.Reset();
		tween.enabled=true;
	}

	private void DestroyTweens()
	{
		// Removes TweenPosition only from the two assigned curtain objects, not from their
		// children.
		if(_curtain1.GetComponent<TweenPosition>())
		{
			Destroy (_curtain1.GetComponent<TweenPosition>());
		}
		if(_curtain2.GetComponent<TweenPosition>())
		{
			Destroy (_curtain2.GetComponent<TweenPosition>());
		}
    }
}
