using UnityEngine;

/// <summary>
/// Reads the UISlider on its object as a whole number from 1 to 8 (the rounds slider; 8 means
/// endless rounds).
/// </summary>
[RequireComponent(typeof(UISlider))]
public class TorrovanSlider : MonoBehaviour
{
	public const int MinValue = 1;
	public const int MaxValue = 8;

	public int GetSliderValue()
	{
		float value = GetComponent<UISlider>().sliderValue;
		return MinValue + Mathf.RoundToInt(Mathf.Clamp01(value) * (MaxValue - MinValue));
	}
}
