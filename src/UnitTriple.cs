/*
 * Shows a group of units as up to three icons (left, middle, right) under three handler objects
 * and maps the group's numeric count onto which icons stay visible. SetUnitObject must run first,
 * because it fills the three icons that the other methods dereference. StartingUnitCount picks the
 * initial visible icons, and BeingHit removes icons as the count falls past fixed thresholds. The
 * Shooting methods let each still-active icon fire at another triple or at a transform.
 */
using System;
using UnityEngine;

public class UnitTriple
{
    /// <summary>
    /// Number of icons in a triple, and also the modulus for the wrapping search in
    /// NextActiveObject.
    /// </summary>
    private const int UnitIconCount = 3;

    public GameObject LeftUnitH;

    public GameObject MiddleUnitH;
    public GameObject RightUnitH;
    private int ActUnitCount;
    private int InitUnitCount;
    /// <summary>
    /// Whether each icon still belongs in the display; SetActive and BeingHit read these flags, and
    /// BeingHit only ever clears them.
    /// </summary>
    private bool LeftUnitActive = true;

    private bool MiddleUnitActive = true;
    private bool RightUnitActive = true;
    private PlayerColor UnitColor;
    private bool UnitDefender;
    private TdObject UnitType;
    private UnitWithOperations[] UnitIcons = new UnitWithOperations[UnitIconCount];

    public UnitTriple(GameObject MiddleHandler, GameObject LeftHandler, GameObject RightHandler)
    {
        LeftUnitH = LeftHandler;
        MiddleUnitH = MiddleHandler;
        RightUnitH = RightHandler;
    }

    public UnitWithOperations LeftUnit { get; set; }

    public UnitWithOperations MiddleUnit { get; set; }

    public UnitWithOperations RightUnit { get; set; }

    public int UnitCount
    {
        get { return ActUnitCount; }
        set { ActUnitCount = value; }
    }

    /// <summary>
    /// Setting this also resets the current count and chooses the visible icons: 0 shows none, 1
    /// only the middle, 2 the middle and right, and any other value all three.
    /// </summary>
    public int StartingUnitCount
    {
        get { return InitUnitCount; }
        set
        {
            InitUnitCount = value;
            ActUnitCount = value;
            if (value == 0)
            {
                LeftUnitActive = false;
                RightUnitActive = false;
                MiddleUnitActive = false;
            }
            else if (value == 2)
            {
                LeftUnitActive = false;
                RightUnitActive = true;
                MiddleUnitActive = true;
            }
            else if (value == 1)
            {
                LeftUnitActive = false;
                RightUnitActive = false;
                MiddleUnitActive = true;
            }
            else
            {
                LeftUnitActive = true;
                RightUnitActive = true;
                MiddleUnitActive = true;
            }
        }
    }

    /// <summary>
    /// Finds the next icon after Unit, in left, middle, right order with wrap-around, whose
    /// UnitObject is active. With null, the search checks middle, right, left. With the right icon,
    /// it checks left, middle, then the right icon itself, so a lone active icon is returned again.
    /// A Unit that is not in the triple gives null, and so does a triple with no active icon.
    /// </summary>
    public UnitWithOperations NextActiveObject(UnitWithOperations Unit)
    {
        int i = 0;

        if (Unit != null)
        {
            for (; i < UnitIconCount; i++)
            {
                if (UnitIcons[i] == Unit)
                    break;
            }
            if (i >= UnitIconCount) return null;
        }

        i = (i + 1)%UnitIconCount;
        for (int j = 0; j < UnitIconCount; j++)
        {
            if (UnitIcons[i].UnitObject.activeSelf)
                return UnitIcons[i];
            i = (i + 1)%UnitIconCount;
        }

        return null;
    }

    /// <summary>
    /// Decides which icons fall on a count change. Left falls on the first loss from the full
    /// count, middle when the count reaches zero, and right when it drops to or below 60% of the
    /// start, using integer maths. E.g. a start of 10 gives a threshold of 6: 10 to 7 drops only
    /// left, 7 to 5 drops right, and any drop to 0 drops middle.
    /// </summary>
    private void UnitCountChanged(int OldValue, int NewValue, ref bool LeftDestroyed, ref bool MiddleDestroyed,
        ref bool RightDestroyed)
    {
        LeftDestroyed = (OldValue == StartingUnitCount) && (NewValue < StartingUnitCount);
        MiddleDestroyed = (OldValue > 0) && (NewValue == 0);
        RightDestroyed = (OldValue > 6*StartingUnitCount/10) && (!(NewValue > 6*StartingUnitCount/10));
    }

    /// <summary>
    /// Showing applies each icon's active flag to both its handler and its unit; hiding touches
    /// only the handlers.
    /// </summary>
    public void SetActive(bool Visible)
    {
        if (Visible)
        {
            LeftUnitH.SetActive(LeftUnitActive);
            MiddleUnitH.SetActive(MiddleUnitActive);
            RightUnitH.SetActive(RightUnitActive);
            LeftUnit.SetActive(LeftUnitActive);
            MiddleUnit.SetActive(MiddleUnitActive);
            RightUnit.SetActive(RightUnitActive);
        }
        else
        {
            LeftUnitH.SetActive(false);
            MiddleUnitH.SetActive(false);
            RightUnitH.SetActive(false);
        }
    }

    /// <summary>
    /// Scale is set on obj before cloning, so both clones inherit it. The two clones become left
    /// and middle, and obj itself becomes the right icon. A null obj leaves the triple unchanged.
    /// </summary>
    public void SetUnitObject(UnitWithOperations obj, float Scale, PlayerColor Color, TdObject UnitType, bool Defender)
    {
        if (obj == null)
            return;
        UnitColor = Color;
        this.UnitType = UnitType;
        UnitDefender = Defender;
        obj.transform.localScale = Vector3.one*Scale;
        LeftUnit = (UnitWithOperations) UnityEngine.Object.Instantiate(obj);
        LeftUnit.gameObject.SetActive(true);
        UnitIcons[0] = LeftUnit;
        MiddleUnit = (UnitWithOperations) UnityEngine.Object.Instantiate(obj);
        MiddleUnit.gameObject.SetActive(true);
        UnitIcons[1] = MiddleUnit;
        RightUnit = obj;
        RightUnit.gameObject.SetActive(true);
        UnitIcons[2] = RightUnit;
        P3Tools.AddSubObject(LeftUnitH, LeftUnit.gameObject, 1f);
        P3Tools.AddSubObject(MiddleUnitH, MiddleUnit.gameObject, 1f);
        P3Tools.AddSubObject(RightUnitH, RightUnit.gameObject, 1f);
    }

    /// <summary>
    /// The destroyed flags come from the count before subtraction, and only icons still active are
    /// told of the hit. An icon's active flag is cleared once it has been sent its destroying hit.
    /// The count is reduced last, with no floor at zero.
    /// </summary>
    public void BeingHit(TdObject ShootingUnit, bool Critical, int UnitsDestroyed, float Sec)
    {
        bool LeftDestroyed = false;
        bool MiddleDestroyed = false;
        bool RightDestroyed = false;
        UnitCountChanged(UnitCount, UnitCount - UnitsDestroyed, ref LeftDestroyed, ref MiddleDestroyed,
            ref RightDestroyed);
        if (LeftUnitActive)
            LeftUnit.BeingHit(ShootingUnit, Critical, Sec, LeftDestroyed);
        if (MiddleUnitActive)
            MiddleUnit.BeingHit(ShootingUnit, Critical, Sec, MiddleDestroyed);
        if (RightUnitActive)
            RightUnit.BeingHit(ShootingUnit, Critical, Sec, RightDestroyed);
        LeftUnitActive = LeftUnitActive && (!LeftDestroyed);
        MiddleUnitActive = MiddleUnitActive && (!MiddleDestroyed);
        RightUnitActive = RightUnitActive && (!RightDestroyed);
        UnitCount = UnitCount - UnitsDestroyed;
    }

    /// <summary>
    /// On a critical shot, each active icon tries target icons in its own order of preference,
    /// spreading fire across the target: left tries right, middle, left; middle tries middle, left,
    /// right; right tries left, middle, right. On a normal shot, each active icon receives the
    /// whole target triple.
    /// </summary>
    public void Shooting(bool Critical, float Sec, UnitTriple Target)
    {
        if (Critical)
        {
            if (LeftUnit.UnitObject.activeSelf)
            {
                if (Target.RightUnit.UnitObject.activeSelf)
                    LeftUnit.CriticalShoot(Target.RightUnit.UnitObject.transform);
                else if (Target.MiddleUnit.UnitObject.activeSelf)
                    LeftUnit.CriticalShoot(Target.MiddleUnit.UnitObject.transform);
                else if (Target.LeftUnit.UnitObject.activeSelf)
                    LeftUnit.CriticalShoot(Target.LeftUnit.UnitObject.transform);
            }
            if (MiddleUnit.UnitObject.activeSelf)
            {
                if (Target.MiddleUnit.UnitObject.activeSelf)
                    MiddleUnit.CriticalShoot(Target.MiddleUnit.UnitObject.transform);
                else if (Target.LeftUnit.UnitObject.activeSelf)
                    MiddleUnit.CriticalShoot(Target.LeftUnit.UnitObject.transform);
                else if (Target.RightUnit.UnitObject.activeSelf)
                    MiddleUnit.CriticalShoot(Target.RightUnit.UnitObject.transform);
            }
            if (RightUnit.UnitObject.activeSelf)
            {
                if (Target.LeftUnit.UnitObject.activeSelf)
                    RightUnit.CriticalShoot(Target.LeftUnit.UnitObject.transform);
                else if (Target.MiddleUnit.UnitObject.activeSelf)
                    RightUnit.CriticalShoot(Target.MiddleUnit.UnitObject.transform);
                else if (Target.RightUnit.UnitObject.activeSelf)
                    RightUnit.CriticalShoot(Target.RightUnit.UnitObject.transform);
            }
        }
        else
        {
            if (LeftUnit.UnitObject.activeSelf)
                LeftUnit.Shooting(Sec, Target);
            if (MiddleUnit.UnitObject.activeSelf)
                MiddleUnit.Shooting(Sec, Target);
            if (RightUnit.UnitObject.activeSelf)
                RightUnit.Shooting(Sec, Target);
        }
    }

    public void Shooting(float Sec, Transform Target)
    {
        if (LeftUnit.UnitObject.activeSelf)
            LeftUnit.Shooting(Sec, Target);
        if (MiddleUnit.UnitObject.activeSelf)
            MiddleUnit.Shooting(Sec, Target);
        if (RightUnit.UnitObject.activeSelf)
            RightUnit.Shooting(Sec, Target);
    }

    /// <summary>
    /// Unity's truth test on an object is false for null or destroyed units, so this returns null
    /// in both cases.
    /// </summary>
    public GameObject GetLeftUnitObject()
    {
        if (LeftUnit)
            return LeftUnit.gameObject;
        return null;
    }

    public GameObject GetMiddleUnitObject()
    {
        if (MiddleUnit)
            return MiddleUnit.gameObject;
        return null;
    }

    public GameObject GetRightUnitObject()
    {
        if (RightUnit)
            return RightUnit.gameObject;
        return null;
    }

    /// <summary>
    /// Stops every coroutine on each unit, which cancels the shooting and damage sequences that
    /// UnitWithOperations starts.
    /// </summary>
    public void StopUnitsAttack()
    {
        if (LeftUnit)
            LeftUnit.StopAllCoroutines();

        if (MiddleUnit)
            MiddleUnit.StopAllCoroutines();

        if (RightUnit)
            RightUnit.StopAllCoroutines();
    }

    public void Show()
    {
    }
}
