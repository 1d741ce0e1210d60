using UnityEngine;

/// <summary>
/// Turns its object about the screen axis at circleSpeed degrees a second (the panel circle);
/// Reset turns a screen back to the way it faced at start.
/// </summary>
public class TorrovanRotation : MonoBehaviour
{
	public float circleSpeed = 0;

	private Quaternion _startRotation;

	void Awake()
	{
		_startRotation = transform.localRotation;
	}

	void Update()
	{
		if (circleSpeed != 0)
			transform.Rotate(0, 0, circleSpeed * Time.deltaTime);
	}

	public void Reset()
	{
		transform.localRotation = _startRotation;
	}
}
