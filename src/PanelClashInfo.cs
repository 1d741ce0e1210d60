/*
 * Runs a clash result panel: it shows the right unit icon with a "versus" marker, counts unit
 * numbers down, then reveals the title and the lost and destroyed labels one after another in a
 * normal or a critical layout. Playback uses legacy Animation clips plus coroutines that pop
 * objects in by shrinking them from an enlarged scale. Enabling or disabling the object stops
 * running coroutines and hides the panel renderers, so each showing starts blank.
 * SetupCriticalPanel stores the clash side that ShowCriticalPanelCoroutine later reads, so it must
 * be called first.
 */
using UnityEngine;
using System.Collections;

public class PanelClashInfo : MonoBehaviour
{
    public GameObject PanelNormal;
    public GameObject PanelCritical;
    public TextMesh LabelDestroyed;
    public TextMesh LabelLost;
    /// <summary>
    /// First child TextMesh of LabelDestroyed, looked up in Start; holds either a number or a
    /// status word such as "TOO FAR".
    /// </summary>
    private TextMesh DestroyedCount;
    private TextMesh LostCount;
    public GameObject Versus;
    public Transform UnitIconParent;
    
    public GameObject TitleClashResults;

    //Variables for presentation animation
    private Vector3 DestroyLabelinitScale;
    private Vector3 LostLabelinitScale;

    /// <summary>
    /// Set by SetupCriticalPanel; decides which labels the critical reveal shows and how many time
    /// slots it uses.
    /// </summary>
    private ClashSide SetCritical;

    public Vector3 InitialPositionForLeftIcon { get; set; }
    public P3UnitIconHandler LeftIcon;
    public P3UnitIconHandler RightIcon;

    public enum ClashSide { Left, Right, Both };

    /// <summary>
    /// Multiplies the playback rate of all four clips, e.g. 2 plays them twice as fast.
    /// </summary>
    public void SetPresentationSpeed(float NewSpeed)
    {
        animation["anim_in"].speed = NewSpeed;
        animation["anim_out"].speed = NewSpeed;
        animation["anim_crit_in"].speed = NewSpeed;
        animation["anim_crit_out"].speed = NewSpeed;
    }
    void Awake()
    {
        // The position is read before the icon is deactivated and the reference dropped, so later
        // code must not rely on LeftIcon being set.
        InitialPositionForLeftIcon = LeftIcon.transform.position;
        LeftIcon.gameObject.SetActive(false);
        LeftIcon = null;

        DestroyLabelinitScale = LabelDestroyed.transform.localScale;
        LostLabelinitScale = LabelLost.transform.localScale;

    }
    // Use this for initialization
    public void Start()
    {
        // Each label must have its count TextMesh as its first child, or GetChild(0) throws.
        DestroyedCount = LabelDestroyed.transform.GetChild(0).GetComponent<TextMesh>();
        LostCount = LabelLost.transform.GetChild(0).GetComponent<TextMesh>();
        SetTextColors(Color.green, Color.red);
    }

    void OnEnable()
    {
        // Stops pending reveals or a delayed Clear-and-disable from an earlier showing, so they
        // cannot fire into this one.
        StopAllCoroutines();
        Clear();
        // The right icon stays hidden until this delay of 1.05 s has passed.
        StartCoroutine(waitToShow(1.05f));
        animation.Play("anim_in");
    }

    private IEnumerator waitToShow(float overTime)
    {
        yield return new WaitForSeconds(overTime);
        animation.Play("anim_in");
        RightIcon.gameObject.SetActive(true);

        yield return new WaitForSeconds(animation["anim_in"].length);        

    }

    void OnDisable()
    {
        StopAllCoroutines();
        Clear();
    }

    private void SetTextColors(Color destroyed, Color lost)
    {
        // Accessing renderer.material gives this renderer its own material copy, so the colour
        // change affects only these count texts.
        DestroyedCount.gameObject.renderer.material.SetColor("_Color", destroyed);
        LostCount.gameObject.renderer.material.SetColor("_Color", lost);
    }

    public void SetIcons(PlayerColor LeftColor, TdObject LeftUnit,
                  PlayerColor RightColor, TdObject RightUnit)
    {
        // MultiPlayer is mapped to Blue so the icon gets a concrete colour.
        if (LeftColor == PlayerColor.MultiPlayer)
        {
            LeftColor = PlayerColor.Blue;
        }
        if (RightColor == PlayerColor.MultiPlayer)
        {
            RightColor = PlayerColor.Blue;
        }
        RightIcon.AssignIcon(RightColor, RightUnit);

        Clear();
    }

    private void Clear()
    {
        // The title is hidden by disabling its renderer, not the object, so ShowUp can re-enable
        // it in place.
        TitleClashResults.transform.FindChild("cr_Title").renderer.enabled = false;

        SetChildrenVisibility(PanelNormal.transform, false);
        SetChildrenVisibility(PanelCritical.transform, false);
    }

    public void ShowOnScreen(int LeftUnitCount, int RightUnitCount)
    {
        gameObject.SetActive(true);
        if (LeftIcon != null)
            LeftIcon.gameObject.SetActive(true);
        // Hidden here and switched on by waitToShow, which OnEnable starts when the SetActive call
        // above activates the object.
        RightIcon.gameObject.SetActive(false);
        RightIcon.SetUnitCount(RightUnitCount);

        // The versus marker pops from 2x scale down to 1x over 0.35 s.
        ShowUp(Versus, 2f, 0.35f);
    }

    public void ChangeLevel(int LeftLevel, int RightLevel)
    {
       RightIcon.SetLevel(RightLevel);
    }

    public void ChangeCounters(int LeftValue, int RightValue, float duration)
    {
        // Coroutines cannot be started on an inactive GameObject, so an inactive panel ignores the
        // call.
        if (!gameObject.activeSelf)
            return;

        if (duration == 0.0f)
        {
            LeftIcon.SetUnitCount(LeftValue);
            RightIcon.SetUnitCount(RightValue);
        }
        else
        {
            StartCoroutine(ChangingCounters(LeftValue, RightValue, duration));
        }
    }
    
    private IEnumerator ChangingCounters(int LeftValue, int RightValue, float duration)
    {
        // Counts step down from one above the current value toward the target in ten integer
        // steps, e.g. current 20 and target 10 give start 21, then 19, 18, … and finally exactly
        // 10 when changeCount reaches 0.
        int initLeftValue = LeftIcon.GetUnitCount() + 1;
        int initRightValue = RightIcon.GetUnitCount() + 1;

        int changeCount = 10;
        float oneChangeTime = duration / changeCount;
        while (changeCount > 0)
        {
            changeCount--;
            LeftIcon.SetUnitCount(((initLeftValue - LeftValue) * changeCount / 10) + LeftValue);
            RightIcon.SetUnitCount(((initRightValue - RightValue) * changeCount / 10) + RightValue);
            yield return new WaitForSeconds(oneChangeTime);
        }
    }

    /// <summary>
    /// The out clip plays first; after its length the delayed Clear hides the contents and
    /// deactivates the object.
    /// </summary>
    public void ShowOffScreen()
    {
        if (!gameObject.activeSelf)
            return;

        animation.Play("anim_out");
        StartCoroutine(Clear(animation["anim_out"].length, true));
    }
    /// <summary>
    /// Cancels any reveal still in progress before sliding the panel out.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
        ShowOffScreen();
    }
    /// <summary>
    /// Delayed variant of Clear; disable also deactivates the whole object once the wait ends.
    /// </summary>
    private IEnumerator Clear(float OverTime, bool disable)
    {
        yield return new WaitForSeconds(OverTime);
        Clear();
        if (disable) gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears now and again after 0.2 s, so anything re-enabled in between, for example by a reveal
    /// coroutine still running, ends up hidden.
    /// </summary>
    public void HideCriticalPanel()
    {
        Clear();
        StartCoroutine(Clear(0.2f, false));
        animation.Play("anim_crit_out");
    }

    /// <summary>
    /// Text depends on who fired: both or neither shows both numbers, only left shows "SAFE" as
    /// lost, only right shows "TOO FAR" as destroyed.
    /// </summary>
    public void ShowNormalPanel(int Destroyed, int Lost, bool LeftShooting, bool RightShooting,float duration)
    {
        if (!gameObject.activeSelf)
            return;

        // Reset restores label positions and scales that SetupCriticalPanel or earlier pops may
        // have changed.
        Reset();
        Clear();

        if ((LeftShooting && RightShooting) || (!LeftShooting && !RightShooting))
        {
            if (DestroyedCount) DestroyedCount.text = Destroyed.ToString();
            if (LostCount) LostCount.text = Lost.ToString();
        }
        else if (LeftShooting)
        {
            if (DestroyedCount) DestroyedCount.text = Destroyed.ToString();
            if (LostCount) LostCount.text = "SAFE";

        }
        else if (RightShooting)
        {
            if (DestroyedCount) DestroyedCount.text = "TOO FAR";
            if (LostCount) LostCount.text = Lost.ToString();
        }

        StartCoroutine(ShowNormalPanelCoroutine(duration));
    }

    private void SetClashTitle()
    {
    }

    /// <summary>
    /// Includes the parent's own Renderer as well as every descendant's.
    /// </summary>
    private void SetChildrenVisibility(Transform parent, bool val)
    {
        Component[] Renderers = parent.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in Renderers) 
        {
            rend.enabled = val; 
        }
    }

    /// <summary>
    /// The duration is split into five equal slots, and each element pops in during part of its
    /// slot, e.g. 2.5 s gives 0.5 s slots, a 0.3 s title pop and 0.15 s label pops.
    /// </summary>
    private IEnumerator ShowNormalPanelCoroutine(float duration)
    {
       
        int stepsCount = 5;


        ShowUp(TitleClashResults.transform.FindChild("cr_Title").gameObject, duration / stepsCount * 0.6f);
        SetClashTitle();
        yield return new WaitForSeconds(duration / stepsCount);

        ShowUp(LabelLost.gameObject, duration / stepsCount * 0.3f);
        yield return new WaitForSeconds(duration / stepsCount);

        ShowUp(LostCount.gameObject, duration / stepsCount * 0.3f);
        yield return new WaitForSeconds(duration / stepsCount);

        ShowUp(LabelDestroyed.gameObject, duration / stepsCount * 0.3f);
        yield return new WaitForSeconds(duration / stepsCount);

        ShowUp(DestroyedCount.gameObject, duration / stepsCount * 0.3f);
        yield return new WaitForSeconds(duration / stepsCount);

    }
    /// <summary>
    /// The renderer is enabled immediately, so the object is visible while shrinking from 1.4x to
    /// its normal size.
    /// </summary>
    void ShowUp(GameObject obj,float overTime)
    {
        StartCoroutine(Rescale(obj.transform, Vector3.one * 1.4f, Vector3.one, overTime));
        obj.renderer.enabled = true;
    }

    void ShowUp(GameObject obj, float maxScale, float overTime)
    {
        StartCoroutine(Rescale(obj.transform, Vector3.one * maxScale, Vector3.one, overTime));
        obj.renderer.enabled = true;
    }

    /// <summary>
    /// Shrinks from the current scale to zero; the renderer stays enabled.
    /// </summary>
    void ShowOff(GameObject obj, float overTime)
    {
        Vector3 initScale = obj.transform.localScale;
        StartCoroutine(Rescale(obj.transform, initScale, Vector3.zero, overTime));
    }
    /// <summary>
    /// Left uses the lost label and Right uses the destroyed label, each moved in front (z -4). For
    /// Both, the later calls override those x positions with the normal layout's x values.
    /// </summary>
    public void SetupCriticalPanel(ClashSide clashSide,int lost, int destroyed)
    {
        SetCritical = clashSide;
        PanelCritical.SetActive(true);
        if (SetCritical == ClashSide.Both || SetCritical == ClashSide.Left)
        {
            LostCount.text = lost.ToString();
            SetupLabel(LabelLost.transform, new Vector3(-7.5f, 0.3f, -4));
        }
        if (SetCritical == ClashSide.Both || SetCritical == ClashSide.Right)
        {
            DestroyedCount.text = destroyed.ToString();
            SetupLabel(LabelDestroyed.transform, new Vector3(-10f, 0.3f, -4f));
        }

        if (SetCritical == ClashSide.Both)
        {
            SetupLabel(LabelDestroyed.transform, new Vector3(-4.2f, 0.3f, -4f));
            SetupLabel(LabelLost.transform, new Vector3(-16f, 0.3f, -4f));
        }
        TitleClashResults.transform.FindChild("cr_Title").renderer.enabled = false;

        SetChildrenVisibility(PanelNormal.transform, false);
        SetChildrenVisibility(PanelCritical.transform, true);

        animation.Play("anim_crit_in");
    }

	private void SetupLabel(Transform transform, Vector3 position) {
		transform.localPosition = position;
	}

    
    /// <summary>
    /// Normal layout puts the labels at z -2, behind the critical layout's z -4.
    /// </summary>
    private void Reset()
    {
        if (LostCount) LostCount.text = 0.ToString();
        if (DestroyedCount) DestroyedCount.text = 0.ToString();

        SetupLabel(LabelDestroyed.transform, new Vector3(-4.2f, 0.3f, -2));
        SetupLabel(LabelLost.transform, new Vector3(-16f, 0.3f, -2));

        LabelDestroyed.transform.localScale = DestroyLabelinitScale;
        LabelLost.transform.localScale = LostLabelinitScale;
    }
    public void ShowCriticalPanel(float duration)
    {
        gameObject.SetActive(true);
        StartCoroutine(ShowCriticalPanelCoroutine(duration));
    }

    /// <summary>
    /// Both needs five slots (title, then a label and a count per side) and a single side needs
    /// three, e.g. a duration of 3 s for Left gives 1 s slots.
    /// </summary>
    private IEnumerator ShowCriticalPanelCoroutine (float duration)
    {
        int steps = 0;
        if (SetCritical == ClashSide.Both)
            steps = 5;
        else steps = 3;

        SetClashTitle();
        ShowUp(TitleClashResults.transform.FindChild("cr_Title").gameObject, duration / steps * 0.6f);

        yield return new WaitForSeconds(duration / steps);
        if (SetCritical == ClashSide.Both || SetCritical == ClashSide.Left)
        {
            ShowUp(LabelLost.gameObject, duration / steps * 0.3f);
            yield return new WaitForSeconds(duration / steps);

            ShowUp(LostCount.gameObject, duration / steps * 0.3f);
        }
        // An extra slot separates the lost group from the destroyed group when both sides are
        // shown.
        if (SetCritical == ClashSide.Both)
        {
            yield return new WaitForSeconds(duration / steps);
        }
        if (SetCritical == ClashSide.Both || SetCritical == ClashSide.Right)
        {
            ShowUp(LabelDestroyed.gameObject, duration / steps * 0.3f);
            yield return new WaitForSeconds(duration / steps);

            ShowUp(DestroyedCount.gameObject, duration / steps * 0.3f);
        }

        yield return new WaitForSeconds(duration / steps);
    }



    /// <summary>
    /// Interpolates linearly by elapsed Time.time; if overTime is zero or less the loop is skipped
    /// and the scale jumps straight to destination.
    /// </summary>
    IEnumerator Rescale(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;              // Give the (smooth) scaling effect.
        }
        target.localScale = destination;     // Guarantee that the scaling is finished.
    }
}
