/*
 * Rocket button of a corner. A touch by a human player in phase 1 opens the rocket parts purchase.
 * OnPartBuy swaps a part's hologram for the real part.
 */
using UnityEngine;

public class GuiRocketButton : CornerButton {

	public GameObject[] RocketHoloParts;
	public GameObject[] RocketParts;

    public GuiCorner Corner { get; set; }

	public override void OnTouch ()
	{
        if (TowerDefense.GetPhase() == 1 && TowerDefense.IsHumanPlayer(Corner.Color))
            Corner.OnRocketButtonClick();
	}

	// Use this for initialization
	public void Awake () 
	{
	
	}
	
	/// <summary>
	/// The part's enum value indexes both arrays, so they must list parts in the same order and
	/// cover every part that can be bought.
	/// </summary>
	public void OnPartBuy(TdRocket.RocketPart part)
	{
        RocketHoloParts[(int)part].SetActive(false);
        RocketParts[(int)part].SetActive(true);
	}

    public void CheckParts()
    {
    }
}
