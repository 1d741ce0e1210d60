/*
 * Passes the touch to the corner's fuel handler only in phase 1 and only for a human player.
 */
using UnityEngine;

public class GuiFuelButton : CornerButton {

    public GuiCorner Corner;

    public override void OnTouch()
    {
        if (TowerDefense.GetPhase() == 1 && TowerDefense.IsHumanPlayer(Corner.Color))
            Corner.OnFuelButtonClick();
    }
}
