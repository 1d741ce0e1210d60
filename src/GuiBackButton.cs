/*
 * On touch, hides the upgrade panel, shows the planet's counters again if the corner has a planet,
 * and plays a sound loaded by resource path.
 */
using UnityEngine;

public class GuiBackButton : CornerButton {

    public GuiUpgradePanel UpgradePanel;

    public override void OnTouch()
    {
        UpgradePanel.Hide();
        if(UpgradePanel.Corner.Planet!=null)UpgradePanel.Corner.Planet.ShowCounters();
        AudioManager.PlayClip(Resources.Load("Spending/test4") as AudioClip);
    }
}
