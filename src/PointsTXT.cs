using UnityEngine;

/// <summary>
/// A floating score number. Each digit object holds children cyfra_0 .. cyfra_9, and the first
/// one also cyfra_plus and cyfra_minus; showing a digit or a sign activates the matching child.
/// Digit 1 is the leading one (tens first), so 47 is shown as pokazWynik(2, 4, 7, 0).
/// </summary>
public class PointsTXT : MonoBehaviour
{
    public Transform myTrDigit1anim;
    public Transform myTrDigit2anim;
    public Transform myTrDigit3anim;

    public void PokazPlus()
    {
        PokazZnak(true);
    }

    public void PokazMinus()
    {
        PokazZnak(false);
    }

    /// <summary>
    /// Shows digitCount digits (1 to 3) and hides the unused digit objects; the signs are left as
    /// they are.
    /// </summary>
    public void pokazWynik(int digitCount, int d1, int d2, int d3)
    {
        PokazCyfre(myTrDigit1anim, digitCount >= 1, d1);
        PokazCyfre(myTrDigit2anim, digitCount >= 2, d2);
        PokazCyfre(myTrDigit3anim, digitCount >= 3, d3);
    }

    void PokazZnak(bool plus)
    {
        if (myTrDigit1anim == null)
            return;
        Ustaw(myTrDigit1anim.FindChild("cyfra_plus"), plus);
        Ustaw(myTrDigit1anim.FindChild("cyfra_minus"), !plus);
    }

    void PokazCyfre(Transform digit, bool used, int value)
    {
        if (digit == null)
            return;
        digit.gameObject.SetActive(used);
        for (int i = 0; i <= 9; i++)
            Ustaw(digit.FindChild("cyfra_" + i), used && i == value);
    }

    static void Ustaw(Transform child, bool visible)
    {
        if (child != null)
            child.gameObject.SetActive(visible);
    }
}
