/*
 * Slides a controller panel into view, lets its Skip and Pause buttons act on the tower-defense
 * game only during phase 3, and briefly shows the current duel phase on a set of text labels.
 * Slides and the label timer are coroutines on this component, so starting a slide cancels every
 * running coroutine here, the label timer included.
 */
using UnityEngine;
using System.Collections;

public class ContinueButton : CornerButton
{
    
    public GameObject Controller;
    public TextMesh[] P3DuelStageLables;

    private bool _skipActive = false;

	private void SlideOn()
    {
        StopAllCoroutines();

        // Starts from the controller's current world position with z forced to -1.5 and ends at
        // its local origin after 1.2 seconds; SlideOff runs the same path backwards.
        Vector3 controllerStartPosition = Controller.transform.position;
        controllerStartPosition.z = -1.5f;

        StartCoroutine(Move(Controller.transform, controllerStartPosition, Vector3.zero, 1.2f));
    }

    private void SlideOff()
    {
        StopAllCoroutines();

        Vector3 controllerStartPosition = Controller.transform.position;
        controllerStartPosition.z = -1.5f;

        StartCoroutine(Move(Controller.transform, Vector3.zero, controllerStartPosition, 1.2f));
    }

    public void Show()
    {
        // Returns silently when no controller is assigned.
        if (Controller == null)
        {
            return;
        }

        Controller.SetActive(true);

        SlideOn();
    }
    
    void OnSkip()
    {
        if (TowerDefense.GetPhase() == 3)
        {
            if (TDPhase3.AutoPhase3On)
            {
                TDPhase3.MakeSkip();
            }
            else
            {
                TDPhase3.AutoContinue();
            }
            
        }
    }

    void OnPause()
    {
        if (TowerDefense.GetPhase() == 3)
        {
            TowerDefense.Pause();            
        }
    }

    IEnumerator Move(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        // Progress is elapsed time over overTime, e.g. 0.6 s into a 1.2 s slide gives 0.5,
        // halfway. The loop exits before progress reaches 1, so the final assignment snaps exactly
        // onto destination.
        while (Time.time < startTime + overTime)
        {
            target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }

        target.localPosition = destination;
    }

    public void SetActiveSkipButton(bool state)
    {
        // Expects a child named Skip carrying a UIButtonMessage, otherwise this throws; disabling
        // the component leaves the button visible but stops its message.
        Controller.transform.FindChild("Skip").GetComponent<UIButtonMessage>().enabled = state;
    }

    public void SetActivePauseButton(bool state)
    {
        Controller.transform.FindChild("Pause").GetComponent<UIButtonMessage>().enabled = state;
    }

    public void ShowDuelPhase(ClashPhase Phase)
    {
        StartCoroutine(ShowDuelPhaseCourutine(Phase));
    }

    IEnumerator ShowDuelPhaseCourutine(ClashPhase Phase)
    {
        // Labels read "Orbit " plus the enum name for four seconds, then hide.
        foreach (TextMesh text in P3DuelStageLables)
        {
            text.gameObject.SetActive(true);
        }
        foreach (TextMesh text in P3DuelStageLables)
        {
            text.text = "Orbit " + Phase.ToString();            
        }
        yield return new WaitForSeconds(4);
        foreach (TextMesh text in P3DuelStageLables)
        {
            text.gameObject.SetActive(false);
        }
    }
}
