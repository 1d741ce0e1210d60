/*
 * Base class for touch buttons: each frame it raycasts every touch from the GUI camera and turns
 * the result into OnTouch, OnReleaseAsButton, OnLongPress or OnRelease calls that subclasses
 * override. A held press repeats at shrinking intervals, counted in RepeatCount.
 */
using UnityEngine;

public abstract class CornerButton : MonoBehaviour
{
	private Camera MyCamera;
	private bool Touched = false;
	private float StartTime;
	private float Duration;
	private int RepeatCount;
	
	private void Start()
	{
		MyCamera = TowerDefense.GetGuiCamera();
	}

	private void Update()
	{
		CheckLeftMouseKey();
	}

	public virtual void InitGameInfo(){}

	private void CheckLeftMouseKey()
	{
		if (IsClickedOnButton())
		{
			Touched = true;		
			StartTime = Time.realtimeSinceStartup;
			
			OnTouch();
			
			// Repeats start after 0.1 s and each one shortens the next wait by 10%: 0.1, 0.09,
			// 0.081 seconds, so holding speeds up OnLongPress.
			Duration = 0.1f;
			RepeatCount = 0;
		}
		else if(IsRelisedButton())
		{
			Touched = false;
			OnReleaseAsButton();
		}
		else if(IsOverButton())
		{	
			if (DidTimePassed())
			{
				Duration *= 0.9f;
				StartTime = Time.realtimeSinceStartup;
				RepeatCount++;
				OnLongPress(RepeatCount);
				
			}
		}
		else
		{
			// The finger left the button without ending on it: OnRelease fires once, because
			// Touched is cleared right after.
			if (Touched)
			{
				OnRelease();
			}
			Touched = false;
		}
	}

	private bool IsClickedOnButton()
	{
		foreach (Touch touch in Input.touches)
         	if (touch.phase == TouchPhase.Began) 
		         if (IsFingerOver(touch.position))
					    return true;
         
		return false;
	}

	private bool IsRelisedButton()
	{
		foreach (Touch touch in Input.touches)
			if (touch.phase == TouchPhase.Ended ||
			    touch.phase == TouchPhase.Canceled)
				if (IsFingerOver(touch.position))
		        	return true;
		
		return false;
	}

	private bool IsOverButton()
	{
		foreach (Touch touch in Input.touches)
			if (touch.phase == TouchPhase.Stationary ||
			    touch.phase == TouchPhase.Moved)
				if (IsFingerOver(touch.position))
		        	return true;
		return false;
	}

	public virtual void OnTouch(){}

	protected virtual void OnRelease(){}

	protected virtual void OnReleaseAsButton(){}

	protected virtual void OnLongPress(int RepeatCounter){}

	/// <summary>
	/// Maps a repeat count to a step size, e.g. 5 gives 1, 12 gives 3, and 30 or more gives 100.
	/// </summary>
	protected int CalcCount(int RepeatCount)
	{
		if (RepeatCount < 10)
			return 1;

		if (RepeatCount < 30)
			return 3;

		return 100;
	}

	private bool DidTimePassed()
	{
		return Time.realtimeSinceStartup - StartTime > Duration;
	}
	
	private bool IsFingerOver(Vector3 position)
	{
		Ray ray = MyCamera.ScreenPointToRay(position);
		Debug.DrawRay(MyCamera.transform.position,ray.direction);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			// Only the nearest hit counts, so another collider in front of the button blocks the
			// touch.
			return object.ReferenceEquals(hit.collider.gameObject, gameObject);
		}
		
		return false;
	}
}
