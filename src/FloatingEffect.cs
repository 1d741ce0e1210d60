using UnityEngine;

/// <summary>
/// Sways the object in place around the left and up axes with a sine of time; it pauses while time
/// is frozen.
/// </summary>
public class FloatingEffect : MonoBehaviour {
	public float speed = 0.75f;
    public float amplitude = 0.008f;    

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
        if ( Time.timeScale == 0 ) {
            return;
        }
		// The per-frame angle is at most amplitude degrees, and the sway period is 2π / speed,
		// about 8.4 s at the default speed.
		transform.RotateAround( transform.position, Vector3.left, amplitude * Mathf.Sin( speed * Time.time ) );
		transform.RotateAround( transform.position, Vector3.up, amplitude * Mathf.Sin( speed * Time.time ) );		
	}
}
