using UnityEngine;

/// <summary>
/// The avatar picker's trigger: col is the circle item now under it, or null.
/// </summary>
public class TorrovanTrigger : MonoBehaviour
{
	public Collider col;

	void OnTriggerEnter(Collider other)
	{
		col = other;
	}

	void OnTriggerExit(Collider other)
	{
		if (col == other)
			col = null;
	}
}
