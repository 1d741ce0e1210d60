/*
 * Opens the level-upgrade view of the corner's upgrade panel when a human player touches it; no
 * phase is checked.
 */
using UnityEngine;

public class GuiCoinsButton : CornerButton {

	public GuiCorner Corner;
	
	public override void OnTouch ()
	{
        
		if(TowerDefense.IsHumanPlayer(Corner.Color))
			Corner.UpgradePanel.ShowUpLevelUpgrade();
	}
}
