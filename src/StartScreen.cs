using UnityEngine;

public class StartScreen : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI(){
		if(GUI.Button(new Rect(Screen.width / 2 - 220,Screen.height / 2 - 100,200,200),
			"Wersja du¿a")){
			// Scene indices 1 and 2 must match the build settings order for the large and small
			// editions.
			Application.LoadLevel(1);
		}
		if(GUI.Button(new Rect(Screen.width / 2 + 20,Screen.height / 2 - 100,200,200),
			"Wersja ma³a")){
			Application.LoadLevel(2);
		}
	}
}
