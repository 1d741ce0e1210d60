using UnityEngine;

/// <summary>
/// Locks the object's rotation to what it was at Start, so a rotating parent does not turn it.
/// </summary>
public class DontRotate : MonoBehaviour {

	Quaternion rotation;
	// Use this for initialization
	void Start () {

		rotation = transform.rotation;
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = rotation;
	
	}
}
