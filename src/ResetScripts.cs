using UnityEngine;

public class ResetScripts : MonoBehaviour {
	public GameObject[] objectsToReset;
	public string messageToSend = "Reset";
	// Use this for initialization
	void Start () {
		// Receivers without the method are ignored, so any object can be listed.
		foreach(GameObject gameObject in objectsToReset) {
			gameObject.SendMessage(messageToSend, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}
