using UnityEngine;

/// <summary>
/// One arm of a planet's base. The unit arms (UnitArm) are the buy and return buttons, the
/// selecting arm (SelectorArm) points at the opponent the ghosts are sent to, and the empty arms
/// are plain BaseArms that only turn with the base. Any arm can pulse a part of itself as a hint.
/// </summary>
public class BaseArm : BuyUnitButton
{
    /// <summary>
    /// Scale change and speed of a pulsing part: it swells by up to 15% about once a second.
    /// </summary>
    const float PulseAmount = 0.15f;
    const float PulseSpeed = 6.0f;

    public GameObject Glow;

    /// <summary>
    /// A part of an arm that can pulse. Its own scale is kept while it pulses and restored when it
    /// stops.
    /// </summary>
    protected class ArmPulse
    {
        GameObject Part;
        Vector3 InitScale;
        bool Active;

        public ArmPulse(GameObject part)
        {
            Part = part;
        }

        public bool IsActive
        {
            get { return Active; }
        }

        public void Start()
        {
            if (Active || Part == null)
                return;
            InitScale = Part.transform.localScale;
            Active = true;
        }

        public void Stop()
        {
            if (!Active)
                return;
            Active = false;
            Part.transform.localScale = InitScale;
        }

        public void Update()
        {
            if (Active)
                Part.transform.localScale = InitScale * (1f + PulseAmount * Mathf.Abs(Mathf.Sin(Time.time * PulseSpeed)));
        }
    }

    public override void Select()
    {
        if (Glow != null)
            Glow.SetActive(true);
    }

    public override void Unselect()
    {
        if (Glow != null)
            Glow.SetActive(false);
    }

    /// <summary>
    /// Arms touch and hold only for the human player of their planet.
    /// </summary>
    protected bool IsHumanArm()
    {
        return Planet != null && TowerDefense.IsHumanPlayer(Planet.MyColor);
    }
}
