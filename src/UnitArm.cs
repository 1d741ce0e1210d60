using UnityEngine;

/// <summary>
/// The fighter, bomber or artillery arm of a planet (its Type says which). In spending a touch buys
/// units of its type and the base sells them again; in planning it calls fighters or bombers back
/// home from the ghost set the selecting arm points at. It pulses while it has units out that can
/// be called back.
/// </summary>
public class UnitArm : BaseArm
{
    /// <summary>
    /// The part that pulses while units of this arm are on a track; the arm itself if unset.
    /// </summary>
    public GameObject ReturnPart;

    private ArmPulse ReturnPulse;

    private ArmPulse Pulse
    {
        get
        {
            if (ReturnPulse == null)
                ReturnPulse = new ArmPulse(ReturnPart != null ? ReturnPart : gameObject);
            return ReturnPulse;
        }
    }

    public bool IsPulsing
    {
        get { return Pulse.IsActive; }
    }

    public void SetPulsingReturn()
    {
        Pulse.Start();
    }

    public void StopPulsing()
    {
        Pulse.Stop();
    }

    void LateUpdate()
    {
        Pulse.Update();
    }

    protected override void BuyOrBackHomeUnits(int amount)
    {
        if (!IsHumanArm())
            return;

        Planet.Corner.Driver.SetUnready();
        BuyOrBackHome(amount);
    }

    /// <summary>
    /// Does what a touch of amount does, for any player: a computer player's buying clicks it too.
    /// </summary>
    public void BuyOrBackHome(int amount)
    {
        int phase = TowerDefense.GetPhase();

        if (phase == 1)
        {
            Planet.Panel.OnUnitBuyTouch(this, Type, amount);
        }
        else if (phase == 2)
        {
            if (Type == TdObject.tdoFighter)
                Planet.Ghosts.BackHomeFighters(amount);
            else if (Type == TdObject.tdoBomber)
                Planet.Ghosts.BackHomeBombers(amount);
        }
    }
}
