/*
 * Shows two burst objects and plays the same single-shot or burst clip on both. Update polls only
 * while a shot is pending and hides both once the clip stops.
 */
using UnityEngine;

public class FighterShotFX : MonoBehaviour {
	public Transform myBurst_1;
    public Transform myBurst_2;
	
	bool isInit;
	string animName = "anim_shot";
	
	// Use this for initialization
	void Start ()
	{
	turnOnOff(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isInit)
		{
			// Only the second burst's Animation is checked, so both objects hide when its clip
			// ends.
			if(!myBurst_2.animation.isPlaying)
			{
			turnOnOff(false);
			isInit = false;
			}
		}
	}
	
	public void fireShot(bool isSingle)
	{
		turnOnOff(true);
		
		animName = "anim_shot";
		
		if(!isSingle)
			{
			  animName = "anim_burst";
			}
		
		myBurst_1.animation.Play(animName);
		myBurst_2.animation.Play(animName);
		isInit = true;
	}
	
	void turnOnOff(bool isOn)
	{
		myBurst_1.gameObject.SetActive(isOn);
		myBurst_2.gameObject.SetActive(isOn);
	}
}
