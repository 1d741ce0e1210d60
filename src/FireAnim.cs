using UnityEngine;

/// <summary>
/// Holds a FighterShotFX reference in the scene and does nothing per frame.
/// </summary>
public class FireAnim : MonoBehaviour {
public FighterShotFX fireAmin;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
