using UnityEngine;

/// <summary>
/// The selecting arm of a planet: it points at one of the three ghost sets (CurrentPosition 0..2),
/// the one that sending and calling back act on. Its two send parts pulse as a hint that fighters
/// or bombers can be sent that way. A touch in planning turns it on to the next ghost set.
/// </summary>
public class SelectorArm : BaseArm
{
    public int CurrentPosition;

    public GameObject SendFightersPart;
    public GameObject SendBombersPart;

    private ArmPulse FightersPulse;
    private ArmPulse BombersPulse;

    public bool IsPulsingFighters
    {
        get { return FightersPulse != null && FightersPulse.IsActive; }
    }

    public bool IsPulsingBombers
    {
        get { return BombersPulse != null && BombersPulse.IsActive; }
    }

    public void SetPulsingSendFighters()
    {
        if (FightersPulse == null)
            FightersPulse = new ArmPulse(SendFightersPart);
        FightersPulse.Start();
    }

    public void SetPulsingSendBombers()
    {
        if (BombersPulse == null)
            BombersPulse = new ArmPulse(SendBombersPart);
        BombersPulse.Start();
    }

    public void StopPulsingFighter()
    {
        if (FightersPulse != null)
            FightersPulse.Stop();
    }

    public void StopPulsingBomber()
    {
        if (BombersPulse != null)
            BombersPulse.Stop();
    }

    void LateUpdate()
    {
        if (FightersPulse != null)
            FightersPulse.Update();
        if (BombersPulse != null)
            BombersPulse.Update();
    }

    public override void OnTouch()
    {
        if (TowerDefense.GetPhase() != 2 || !IsHumanArm() || Planet.Corner.UpgradePanel.Visible)
            return;

        Planet.Arms.SetArmAtPosition((CurrentPosition + 1) % 3);
    }

    /// <summary>
    /// Holding the selector does not spin it round.
    /// </summary>
    protected override void OnLongPress(int RepeatCount)
    {
    }
}
