using UnityEngine;

public class BazaRotacja : MonoBehaviour {
	
	public float RotationRate = 2f;
	
	private Vector3 myRotation = new Vector3(0,0,0);
	
	// Use this for initialization
	void Start () {
		// Degrees added around Y every frame, so the spin speed depends on frame rate; 2 at 60 fps
		// is 120 degrees per second.
		myRotation = new Vector3(0, RotationRate, 0);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(myRotation);	
	}
}
