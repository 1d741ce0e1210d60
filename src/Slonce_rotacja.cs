using UnityEngine;

public class Slonce_rotacja : MonoBehaviour {
	
	public float slonceRotacja=10;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns slonceRotacja degrees per second about the local up axis, whatever the frame rate.
		transform.Rotate(Vector3.up, slonceRotacja*Time.deltaTime);
	}
}
