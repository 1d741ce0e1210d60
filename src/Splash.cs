using UnityEngine;

public class Splash : MonoBehaviour {
	/// <summary>
	/// Public so Unity serializes it and it can be set in the inspector.
	/// </summary>
	public AudioSource plusk;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
