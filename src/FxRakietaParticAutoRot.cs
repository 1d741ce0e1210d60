using UnityEngine;

public class FxRakietaParticAutoRot : MonoBehaviour {
	
	Vector3 randRot;
	
	// Use this for initialization
	void Start () 
	{
		// Random.Range on ints gives 30 to 179 degrees per second on each axis, chosen once per
		// object.
		randRot = new Vector3(Random.Range(30,180), Random.Range(30,180), Random.Range(30,180));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Scaled by deltaTime so the spin rate does not depend on frame rate.
		transform.Rotate(randRot * Time.deltaTime);
	}
}
