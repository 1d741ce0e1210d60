using UnityEngine;

/// <summary>
/// A pad prefab (pads/PadOne, PadTwo, PadFour): its buttons, each with a UIButtonMessage, and the
/// textures that show the minigame's pad images.
/// </summary>
public class Pads : MonoBehaviour
{
	public GameObject[] pads;
	public UITexture[] textures;
}
