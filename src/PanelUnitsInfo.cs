/*
 * Drives a panel of three unit icons, whose counters, levels and colour icons are set per icon,
 * and tweens the icons with coroutines. Awake reparents the left and right icons and records their
 * starting local positions, which the hide, return and show logic all measure against.
 * TranslateIcon hands one icon over to a PanelClashInfo and hides the other. ShowOnScreen later
 * brings moved icons home and plays the panel's anim_in clip, and ShowOffScreen hides both icons
 * and returns the length of anim_out.
 */
using System.Collections;
using UnityEngine;

public class PanelUnitsInfo : MonoBehaviour
{
    public P3UnitIconHandler LeftIcon;
    public P3UnitIconHandler MiddleIcon;
    public P3UnitIconHandler RightIcon;

    public Transform UnitIconParent;
    public GameObject PanelAnimationContainer;
    private bool LeftIconActive = false;
    private bool MiddleIconActive = false;
    private bool RightIconActive = false;
    /// <summary>
    /// Default tween time in seconds for moving, hiding and scaling icons.
    /// </summary>
    private float overTime = 0.75f;

    public void SetPresentationSpeed(float NewSpeed)
    {
        // Both panel clips share the speed, so the in and out clips play at the same rate.
        PanelAnimationContainer.animation["anim_in"].speed = NewSpeed;
        PanelAnimationContainer.animation["anim_out"].speed = NewSpeed;
    }

    public void SetActiveIcons(bool Left, bool Middle, bool Right)
    {
        LeftIconActive = Left;
        MiddleIconActive = Middle;
        RightIconActive = Right;
    }

    public void SetLRCounters(int LeftValue, int RightValue)
    {
        LeftIcon.SetUnitCount(LeftValue);
        RightIcon.SetUnitCount(RightValue);
    }

    public void SetLRLevels(int LeftLevel, int RightLevel)
    {
        LeftIcon.SetLevel(LeftLevel);
        RightIcon.SetLevel(RightLevel);
    }

    public void SetLCounter(int LeftValue)
    {
        LeftIcon.SetUnitCount(LeftValue);
    }

    public void SetRCounter(int RightValue)
    {
        RightIcon.SetUnitCount(RightValue);
    }

    public void SetCounters(int LeftValue, int MiddleValue, int RightValue)
    {
        LeftIcon.SetUnitCount(LeftValue);
        MiddleIcon.SetUnitCount(MiddleValue);
        RightIcon.SetUnitCount(RightValue);
    }

    public void SetLRIcons(PlayerColor LeftColor, TdObject LeftUnit, PlayerColor RightColor, TdObject RightUnit)
    {
        LeftIcon.AssignIcon(LeftColor, LeftUnit);
        RightIcon.AssignIcon(RightColor, RightUnit);
    }

    public void TranslateIcon(P3UnitIconHandler icon, P3UnitIconHandler target, PanelClashInfo clashPanel)
    {
        Transform iconTransform = null;
        P3UnitIconHandler temp = null;
        Vector3 destination = Vector3.zero;

        // Both icons are enabled first so the hide and move tweens below are visible.
        LeftIcon.gameObject.SetActive(true);
        RightIcon.gameObject.SetActive(true);


        // The left or right icon that is not moving slides away; an icon that is neither makes the
        // left one hide.
        if (LeftIcon != icon)
        {
            temp = LeftIcon;
        }
        else
        {
            temp = RightIcon;
        }
        HideIcon(temp);

        // The moved icon becomes the clash panel's left icon and travels in world space to that
        // panel's left-icon position, while its inner image, found by name pattern, grows from 0.9
        // to full scale.
        clashPanel.LeftIcon = icon.GetComponent<P3UnitIconHandler>();

        iconTransform = P3Tools.FindChildByNamePattern(icon.gameObject, "icon_[AB]_*.").transform;

        destination = clashPanel.InitialPositionForLeftIcon;
        StartCoroutine(TranslateIcon(icon.transform, icon.transform.position, destination, overTime));
        icon.transform.localScale = Vector3.one;
        StartCoroutine(ScaleIcon(iconTransform, Vector3.one * 0.9f, Vector3.one, overTime));

    }

    /// <summary>
    /// Slides the icon from its recorded home to local (0, -100, 0) over 0.75 s and shrinks it from
    /// 0.9 to zero in 0.5 s, so it vanishes before the move ends.
    /// </summary>
    private void HideIcon(P3UnitIconHandler temp)
    {
        Vector3 destination = Vector3.zero;
        destination.y = -100;
        StartCoroutine(LocalTranslateIcon(temp.transform, temp.initialLocalPosition, destination, overTime));
        StartCoroutine(ScaleIcon (temp.transform, Vector3.one * 0.9f, Vector3.zero, overTime - 0.25f));
    }

    /// <summary>
    /// The three tweens interpolate linearly by the elapsed fraction of overTime, then snap to the
    /// destination, since the last frame inside the loop stops short of it.
    /// </summary>
    public IEnumerator TranslateIcon(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.position = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        target.position = destination;
    }

    public IEnumerator LocalTranslateIcon(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        target.localPosition = destination;
    }

    public IEnumerator ScaleIcon(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        target.localScale = destination;
    }

    public void ShowOnScreen()
    {
        // A second call while anim_in plays is ignored, so icon returns are not restarted midway.
        if (PanelAnimationContainer.animation.IsPlaying("anim_in"))
            return;

        LeftIcon.gameObject.SetActive(LeftIconActive);
        RightIcon.gameObject.SetActive(RightIconActive);
        MiddleIcon.gameObject.SetActive(MiddleIconActive);


        // Left and right end up enabled regardless of their flags; only the middle icon follows
        // SetActiveIcons.
        LeftIcon.gameObject.SetActive(true);
        RightIcon.gameObject.SetActive(true);

        // An icon away from home is brought back: one that HideIcon shrank to zero waits 1 s
        // first, otherwise it returns at once, in both cases over 1 s.
        if (LeftIcon.transform.localPosition != LeftIcon.initialLocalPosition)
            if (LeftIcon.transform.localScale == Vector3.zero)
                StartCoroutine(PlayDelayed(LeftIcon, 1.0f));
            else
                ReturnIcon(LeftIcon, 1.0f);

        if (RightIcon.transform.localPosition != RightIcon.initialLocalPosition)
            if (RightIcon.transform.localScale == Vector3.zero)
                StartCoroutine(PlayDelayed(RightIcon, 1.0f));
            else
                ReturnIcon(RightIcon, 1.0f);

        PanelAnimationContainer.animation.Play("anim_in");
    }

    private IEnumerator PlayDelayed(P3UnitIconHandler icon, float overTime)
    {
        yield return new WaitForSeconds(overTime);
        ReturnIcon(icon, 1.0f);
    }

    /// <summary>
    /// Moves the icon back to its recorded home, restores full scale and shrinks the inner image to
    /// 0.9, reversing TranslateIcon's enlargement.
    /// </summary>
    public void ReturnIcon(P3UnitIconHandler icon, float overTime)
    {
        Vector3 destination = icon.initialLocalPosition;

        Transform iconTransform = P3Tools.FindChildByNamePattern(icon.gameObject, "icon_[AB]_*.").transform;



        StartCoroutine(LocalTranslateIcon(icon.transform, icon.transform.localPosition, destination, overTime));
        StartCoroutine(ScaleIcon(icon.transform, icon.transform.localScale, Vector3.one, overTime));
        StartCoroutine(ScaleIcon(iconTransform, Vector3.one, Vector3.one * 0.9f, overTime));
    }

    public void ResetIcon(P3UnitIconHandler icon)
    {
        // This stops every tween on the panel, not only those of the given icon.
        StopAllCoroutines();
        icon.transform.localPosition = icon.initialLocalPosition;
        icon.transform.parent = transform;
        icon.transform.localScale = Vector3.one;
    }

    public void Awake()
    {
        // Reparenting before recording makes the stored positions relative to this panel, matching
        // the localPosition tweens.
        LeftIcon.transform.parent = transform;
        RightIcon.transform.parent = transform;
        LeftIcon.initialLocalPosition = LeftIcon.transform.localPosition;
        RightIcon.initialLocalPosition = RightIcon.transform.localPosition;
    }

    public float ShowOffScreen()
    {
        // An inactive panel reports 0 so callers do not wait; otherwise the returned time is the
        // length of anim_out.
        if (!gameObject.activeSelf) return 0;
        HideIcon(LeftIcon);
        HideIcon(RightIcon);
        PanelAnimationContainer.animation.Play("anim_out");
        return PanelAnimationContainer.animation["anim_out"].length;
    }

    public void TurnOffPanel()
    {
    }
}
