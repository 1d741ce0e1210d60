/*
 * Corner button that toggles between its on and off graphics and shows the console text only while
 * on. It starts in the off state without touching any objects.
 */
using UnityEngine;

public class TextButton : CornerButton 
{
	public GameObject ButtonOn;
	public GameObject ButtonOff;
	public TextMesh Console;
	
	
	bool State = false;
	
	void Awake () { }
	
	public override void OnTouch()	
	{
		if (!State){
			State = true;
			ButtonOn.SetActive(true);
			ButtonOff.SetActive(false);
			Console.gameObject.SetActive(true);			
		}
		else{
			State = false;
			ButtonOn.SetActive(false);
			ButtonOff.SetActive(true);
			Console.gameObject.SetActive(false);
		}
	}
}
