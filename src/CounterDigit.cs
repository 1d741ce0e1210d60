/*
 * Records each digit animation object's local position, rotation and scale at start so Reset can
 * put them back. Each frame it derives a digit from 0 to 9 from the whole seconds of real time
 * since Start and passes it to SetDigit.
 */
using UnityEngine;

public class CounterDigit : MonoBehaviour {
	
	public GameObject[] DigitAnimations;
	
	private Vector3[] Positions = new Vector3[11];
	private Quaternion[] Rotations = new Quaternion[11];
	private Vector3[] Scales = new Vector3[11];	
	
	private int CurrentDigit = 0;
	private bool ResetNextTime = false;
	
	private float starttime;
	
	// Use this for initialization
	void Start () {
		starttime=Time.realtimeSinceStartup;
		RememberState();
	}
	
	// Update is called once per frame
	void Update () {
		// The cast truncates elapsed seconds before the modulo, so 23.7 s gives 23 and then digit
		// 3, and the digit cycles 0 to 9 every ten seconds.
		int myDigit=(int)(Time.realtimeSinceStartup-starttime)%10;
		Debug.Log(myDigit);
		SetDigit(myDigit);
	}
	
	
	public void SetDigit(int digit) {

	}
	
	
	
	void RememberState()
	{
		for(int i=0;i<DigitAnimations.Length;i++)
		{
			Positions[i] = DigitAnimations[i].transform.localPosition;
			Rotations[i] = DigitAnimations[i].transform.localRotation;
			Scales[i] = DigitAnimations[i].transform.localScale;
		}
	}
	
	void Reset() {
		for(int i=0;i<DigitAnimations.Length;i++)
		{
			DigitAnimations[i].transform.localPosition = Positions[i];
			DigitAnimations[i].transform.localRotation = Rotations[i];
			DigitAnimations[i].transform.localScale = Scales[i];
		}
	}
	
	 
}
