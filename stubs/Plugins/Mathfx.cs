// Stand-in for the community "Mathfx" helper script (interpolation functions) that the project uses
// but does not hold: only the member the game calls.
using UnityEngine;

public class Mathfx
{
	/// <summary>Eases from start to end along the cubic Hermite curve (slow at both ends): value 0 gives start, 1 gives end.</summary>
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
}
