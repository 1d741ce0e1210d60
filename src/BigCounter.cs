/*
 * Shows a large counter for one unit type by moving one of the planet's TDcounterClass counters to
 * this object while sending the others back to their start pose. SetCounter sets the icon, then
 * SetTranslateCounter records the chosen counter in LastCounter, calls CornersReturn for every
 * other counter and starts move, rotate and scale coroutines on the chosen one. While enabled,
 * Update adds up frame time; after more than 3 seconds it disables itself and LastCornersReturn
 * sends LastCounter home and shrinks the icon. Awake must run before any of this, because it fills
 * Planet and _counters from the parent GuiCorner.
 */
using UnityEngine;

public class BigCounter : MonoBehaviour {

    public BigCounterIcon Icon;
    /// <summary>
    /// The counter most recently sent toward this object. CornersReturn skips it and
    /// LastCornersReturn returns it; it is only replaced when SetTranslateCounter gets past its
    /// null and Lock checks.
    /// </summary>
    TDcounterClass LastCounter
    {
        get;
        set;
    }

    /// <summary>
    /// Seconds added up in Update since the last SetCounter or HideCounters, not a timestamp.
    /// </summary>
    float StartTime;
    NewPlanet Planet;

    public void Awake()
    {

        // The parent must carry a GuiCorner with Planet set, or the lines below fail.
        Planet = transform.parent.GetComponent<GuiCorner>().Planet;
        Icon.color = Planet.MyColor;
        // Hierarchy order decides the indexes SetCounter uses: 0 for fighter, 1 for bomber, 2 for
        // artillery.
        _counters = Planet.GetComponentsInChildren<TDcounterClass>();
        
    }

    /// <summary>
    /// When true, SetTranslateCounter returns at once, so no counter moves and LastCounter keeps
    /// its value; SetCounter still updates the icon.
    /// </summary>
    public bool Lock
    {
        get;
        set;
    }


    public void SetCounter(TdObject type, PlayerColor color, int value, int level)
    {
        // Zeroing the timer and enabling the component restart the 3-second window that Update
        // checks.
        StartTime = 0;
        enabled = true; gameObject.SetActive(true);

        Icon.SetIcon(type, color, value);


        // Any other unit type gets an icon but moves no counter.
        if (type == TdObject.tdoFighter)
        {
            SetTranslateCounter(_counters[0], transform);
        }
        else if (type == TdObject.tdoBomber)
        {
            SetTranslateCounter(_counters[1], transform);
        }
        else if (type == TdObject.tdoArtilery)
        {
            SetTranslateCounter(_counters[2], transform);
        }

    }

    public TDcounterClass[] _counters;
    /// <summary>
    /// Same as the other overload, except the caller picks the counter to move, whatever the unit
    /// type.
    /// </summary>
    public void SetCounter(TdObject type, PlayerColor color, int value, int level, TDcounterClass counter)
    {
        StartTime = 0;
        enabled = true; gameObject.SetActive(true);

        Icon.SetIcon(type, color, value);	
        SetTranslateCounter(counter, transform);


    }

    /// <summary>
    /// Snaps every counter in _counters back to its stored local pose with no animation. Stopping
    /// their coroutines first keeps a running tween from overwriting the reset. The component stays
    /// enabled, so Update keeps counting.
    /// </summary>
    public void HideCounters()
    {
        StopAllCoroutines();

        foreach (TDcounterClass counter in _counters)
        {
            counter.StopAllCoroutines();
            counter.transform.localPosition = counter.initialLocalPosition;
            counter.transform.localRotation = counter.initialLocalRotation;
            counter.transform.localScale = counter.initialScale;
        }

        Icon.HideUnit();
        StartTime = 0;



    }

    /// <summary>
    /// Runs only while enabled, which SetCounter sets. At a steady 0.02 s per frame the check
    /// passes after about 151 frames, when the total first exceeds 3.
    /// </summary>
    void Update() 
    {
        StartTime += Time.deltaTime;
        if (StartTime > 3)
        {
            StartTime = 0;
            enabled = false;
            LastCornersReturn();
        }
    }

    /// <summary>
    /// LastCounter is set before CornersReturn so that the chosen counter is excluded from the
    /// return animation. An inactive counter only snaps back to its initial pose and shrinks the
    /// icon over 0.5 s. An active one moves to destination's world position, turns to its rotation
    /// and grows to 1.8 times its initial scale.
    /// </summary>
    public void SetTranslateCounter(TDcounterClass Counter, Transform destination)
    {
        if (Counter == null) return;
        if (Lock) return;
        LastCounter = Counter;
        if (Counter.transform.position != Counter.initialPosition)
        {
        }

        CornersReturn();



        if (!Counter.gameObject.activeSelf)
        {
            Icon.ScaleUnit(Vector3.one, Vector3.zero, 0.5f);
            Counter.transform.localPosition = Counter.initialLocalPosition;
            Counter.transform.localRotation = Counter.initialLocalRotation;
            Counter.transform.localScale = Counter.initialScale;
            return;
        }

        Counter.StartCoroutine(Counter.TranslateCounter(Counter.transform, Counter.transform.position, destination.position));
        Counter.StartCoroutine(Counter.RotateCounter(Counter.transform, Counter.transform.rotation.eulerAngles, destination.rotation.eulerAngles, GetDistance(Counter.transform.position, destination.position)));
        Counter.StartCoroutine(Counter.ScaleCounter(Counter.transform, Counter.transform.localScale, Counter.initialScale * 1.8f, GetDistance(Counter.transform.position, destination.position)));
    }

    /// <summary>
    /// Scales distance by 0.2, so counters 10 units apart give 2. The result is passed as the last
    /// argument of the rotate and scale coroutines.
    /// </summary>
    public float GetDistance(Vector3 source, Vector3 destination)
    {
        float Factor = Vector3.Distance(source, destination);
        Factor *= 0.2f;
        return Factor;

    }

    public void CornersReturn()
    {

        // Starts empty, so in any phase other than 1 or 2 nothing is returned.
        TDcounterClass[] Corners = new TDcounterClass[0];





            // na phase2 tylko counterki z korpusów
        if(TowerDefense.GetPhase()==2){
            Corners = Planet.Ghosts.GetComponentsInChildren<TDcounterClass>();
        }else if(TowerDefense.GetPhase()==1){
            // In phase 1 the counters found in Awake are used.
            Corners = _counters;
        }

         

        // Coroutines on every corner are stopped, LastCounter included, before the checks.
        // SetTranslateCounter calls this before starting new tweens on LastCounter, so the old
        // tweens are cleared first.
        foreach (TDcounterClass Corner in Corners)
        {
            Corner.StopAllCoroutines();
            if (Corner != LastCounter)
            {
                if (!Corner.gameObject.activeSelf)
                {
                    // An inactive counter is skipped, and the counters after it are still
                    // returned.
                    continue;
                }
                if (Corner != null)
                {
                    // A counter whose stored initialPosition is exactly zero is not animated back.
                    if (Corner.initialPosition != Vector3.zero)
                    {
                        // All three local-space tweens get the same last argument:
                        // Corner.GetDistance from the current world position to TransformPoint of
                        // initialLocalPosition.
                        Corner.StartCoroutine(Corner.LocalTranslateCounter(Corner.transform, Corner.transform.localPosition, Corner.initialLocalPosition, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
                        Corner.StartCoroutine(Corner.LocalRotateCounter(Corner.transform, Corner.transform.localRotation, Corner.initialLocalRotation, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
                        Corner.StartCoroutine(Corner.ScaleCounter(Corner.transform, Corner.transform.localScale, Corner.initialScale, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
                    }

                }
            }
        }
        return;
    }

    /// <summary>
    /// Called from Update when the 3 seconds run out. If no counter has been moved, or LastCounter
    /// is inactive, it returns before shrinking the icon. Otherwise the icon scales to zero over
    /// 0.5 s, which hides it when done, and the counter is sent back like the others in
    /// CornersReturn.
    /// </summary>
    public void LastCornersReturn()
    {
        if (LastCounter == null) return;
        if (!LastCounter.gameObject.activeSelf)
        {
            return;
        }
        Icon.ScaleUnit(Vector3.one, Vector3.zero, 0.5f);
        TDcounterClass Corner = LastCounter;
        Corner.StopAllCoroutines();
        if (Corner != null)
        {
            if (LastCounter.initialPosition != Vector3.zero)
            {
                Corner.StartCoroutine(Corner.LocalTranslateCounter(Corner.transform, Corner.transform.localPosition, Corner.initialLocalPosition, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
                Corner.StartCoroutine(Corner.LocalRotateCounter(Corner.transform, Corner.transform.localRotation, Corner.initialLocalRotation, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
                Corner.StartCoroutine(Corner.ScaleCounter(Corner.transform, Corner.transform.localScale, Corner.initialScale, Corner.GetDistance(Corner.transform.position, Corner.transform.TransformPoint(Corner.initialLocalPosition))));
            }

        }
    }



}
