using UnityEngine;

public class MainScriptB : MonoBehaviour {

public GameObject scenaBG;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
	
	
	if(GUI.Button(new Rect(15,15,150, 30), "start zoom"))
	{
	// Starts the background zoom on NaviSkyRot with a value of 10; the end button passes false and
	// 0.
	scenaBG.GetComponent<NaviSkyRot>().startZooming(true, 10);
	}
	
	if(GUI.Button(new Rect(170,15,150, 30), "end zoom"))
	{
	scenaBG.GetComponent<NaviSkyRot>().startZooming(false, 0);
	}
	
	}
}
