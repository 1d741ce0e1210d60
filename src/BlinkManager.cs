/*
 * Collects the AutoBlink components under this object once in Awake and tells each of them to
 * start blinking every time this object is enabled.
 */
using UnityEngine;

public class BlinkManager : MonoBehaviour {

	
	private AutoBlink[] blinkElements;
	
	public BlinkManager ()
	{
	}
	
    
	void Awake()
	{
		blinkElements = GetComponentsInChildren<AutoBlink>();
	}
	
	void OnEnable()
	{
		SetBlinking();
	}
	
	public void SetBlinking()
	{
		foreach( AutoBlink element in blinkElements )
		{
			element.StartBlinking();
		}
	}
	
	
	// Update is called once per frame
	void Update () {
			
	}
}
