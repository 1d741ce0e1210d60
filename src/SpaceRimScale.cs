/*
 * Grows the object exponentially each frame and, once its scale passes 14, resets it to 0.23 with
 * a random Y turn.
 */
using UnityEngine;
 
public class SpaceRimScale : MonoBehaviour
{
	public float scaleFactor = 0.1f;
	
	private Vector3 initScale = new Vector3(0.23f, 0.23f, 0.23f);
	
	// Update is called once per frame
	void Update ()
	{
		transform.localScale *= 1 + scaleFactor * Time.deltaTime;
		if (transform.localScale.x > 14.00f)
		{
			transform.localScale = initScale;
			transform.Rotate(0, Random.Range(0.00f, 180.00f), 0);
		}
	}
} 
