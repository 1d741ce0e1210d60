using UnityEngine;
using System.Collections;

/// <summary>
/// The arms of a planet's base, in the order of AllArms: the selecting arm, the fighter, bomber
/// and artillery arms, then the empty arms (the phase 3 base and the wreck copy their turns in this
/// order).
/// </summary>
public class PlanetArms : MonoBehaviour
{
    /// <summary>
    /// How long the selecting arm takes to turn to another ghost set.
    /// </summary>
    const float ArmMoveTime = 0.5f;

    public NewPlanet Planet;
    public SelectorArm SelectingArm;
    public UnitArm FighterArm;
    public UnitArm BomberArm;
    public UnitArm ArtileryArm;
    public BaseArm[] AllArms;

    void Awake()
    {
        if (AllArms == null || AllArms.Length == 0)
            AllArms = new BaseArm[] { SelectingArm, FighterArm, BomberArm, ArtileryArm };
    }

    /// <summary>
    /// Points the selecting arm at the ghost set of the given position (0..2). The position counts
    /// at once; the arm turns to face that set over ArmMoveTime.
    /// </summary>
    public void SetArmAtPosition(int position)
    {
        if (position < 0 || position > 2)
            return;

        SelectingArm.CurrentPosition = position;

        GhostsSet target = Planet.Ghosts.Ghosts[position];
        if (target == null)
            return;

        StopAllCoroutines();
        if (gameObject.activeSelf)
            StartCoroutine(TurnArm(SelectingArm.transform, target.transform.rotation));
        else
            SelectingArm.transform.rotation = target.transform.rotation;
    }

    private IEnumerator TurnArm(Transform arm, Quaternion to)
    {
        Quaternion from = arm.rotation;
        float time = 0f;
        while (time < ArmMoveTime)
        {
            time += Time.deltaTime;
            arm.rotation = Quaternion.Slerp(from, to, Mathf.Clamp01(time / ArmMoveTime));
            yield return null;
        }
        arm.rotation = to;
    }

    /// <summary>
    /// A computer player's buying, clicked out on the fighter, bomber and artillery arms in turn:
    /// batches of 1, 2, 3 and so on, each a little faster, then what is left, so the arm ends on
    /// exactly the count asked for (the money may buy fewer).
    /// </summary>
    public IEnumerator RepeatClick(int fighters, int bombers, int artillery)
    {
        float shortEffectTime = 1.25f;
        UnitArm[] arms = new UnitArm[] { FighterArm, BomberArm, ArtileryArm };
        int[] counts = new int[] { fighters, bombers, artillery };

        for (int i = 0; i < arms.Length; i++)
        {
            if (counts[i] <= 0)
                continue;

            int clicked = 0;
            int batch = 0;
            float duration = 0.1f;
            while (clicked < counts[i])
            {
                // Buying is over once the spending phase is.
                if (TowerDefense.GetPhase() != 1)
                    yield break;

                batch++;
                if (batch > counts[i] - clicked)
                    batch = counts[i] - clicked;

                arms[i].BuyOrBackHome(batch);
                clicked += batch;

                yield return new WaitForSeconds(duration);
                duration *= 0.9f;
            }

            yield return new WaitForSeconds(shortEffectTime);
        }
    }
}
