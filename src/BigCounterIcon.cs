/*
 * Shows one of twelve icon objects, chosen by player colour and unit type, inside UnitContainer,
 * and animates the container's scale. SetIcon picks the object and passes it to CheckIcon, which
 * swaps icons only when the choice changes and grows the container from zero to one over 0.5 s. A
 * ScaleUnit call whose target is zero ends with HideUnit, which deactivates the current icon.
 * SetIcon also moves this object left according to the number of digits in the counter value.
 * Start zeroes the container's scale, so nothing shows until the first grow.
 */
using UnityEngine;
using System.Collections;

public class BigCounterIcon : MonoBehaviour {

    public PlayerColor color
    {
        get;
        set;
    }

    public GameObject BlueArtilery;
    public GameObject BlueBomber;
    public GameObject BlueFighter;

    public GameObject GreenArtilery;
    public GameObject GreenBomber;
    public GameObject GreenFighter;

    public GameObject RedArtilery;
    public GameObject RedBomber;
    public GameObject RedFighter;

    public GameObject YellowArtilery;
    public GameObject YellowBomber;
    public GameObject YellowFighter;

    /// <summary>
    /// The icon object now active, or null after HideUnit; CheckIcon compares against it so it can
    /// skip a needless swap.
    /// </summary>
    GameObject CurrentIcon;

    public Transform UnitContainer;


    private void Start()
    {
        UnitContainer.localScale = Vector3.zero;
    }

    public void SetIcon(TdObject type, PlayerColor color, int counterValue)
    {
        if (CurrentIcon != null)
        {
        }

        // Any colour other than Blue, Green or Red uses the Yellow set. A type outside the three
        // leaves the icon as it is, but SetPositionFor still runs.
        if (color == PlayerColor.Blue)
        {
            switch (type)
            {
                case TdObject.tdoArtilery:
                    CheckIcon(BlueArtilery);
                    break;
                case TdObject.tdoBomber:
                    CheckIcon(BlueBomber);
                    break;
                case TdObject.tdoFighter:
                    CheckIcon(BlueFighter);
                    break;
            }
        }
        else if (color == PlayerColor.Green)
        {
            switch (type)
            {
                case TdObject.tdoArtilery:
                    CheckIcon(GreenArtilery);
                    break;
                case TdObject.tdoBomber:
                    CheckIcon(GreenBomber);
                    break;
                case TdObject.tdoFighter:
                    CheckIcon(GreenFighter);
                    break;
            }
        }
        else if (color == PlayerColor.Red)
        {
            switch (type)
            {
                case TdObject.tdoArtilery:
                    CheckIcon(RedArtilery);
                    break;
                case TdObject.tdoBomber:
                    CheckIcon(RedBomber);
                    break;
                case TdObject.tdoFighter:
                    CheckIcon(RedFighter);
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case TdObject.tdoArtilery:
                    CheckIcon(YellowArtilery);
                    break;
                case TdObject.tdoBomber:
                    CheckIcon(YellowBomber);
                    break;
                case TdObject.tdoFighter:
                    CheckIcon(YellowFighter);
                    break;
            }
        }

        SetPositionFor(counterValue);
    }

    /// <summary>
    /// Does nothing when check is already the current icon, so repeated SetIcon calls for the same
    /// unit do not restart the grow. Otherwise it deactivates the old icon, activates the new one
    /// and grows the container from zero.
    /// </summary>
    public void CheckIcon(GameObject check)
    {
        if (CurrentIcon != check)
        {
            HideUnit();
            CurrentIcon = check;
            CurrentIcon.SetActive(true);
            
            
            StopAllCoroutines();
            ScaleUnit(Vector3.zero, Vector3.one, 0.5f);
        }
    }

    /// <summary>
    /// Stops any running scale first, so two tweens never write localScale together. If
    /// UnitContainer is null or this object is inactive, no tween starts and the scale stays
    /// wherever the stopped one left it.
    /// </summary>
    public void ScaleUnit(Vector3 source, Vector3 destination, float overTime)
    {
        StopAllCoroutines();
        if (UnitContainer != null && gameObject.activeSelf)
        {

            StartCoroutine(ScaleUnit(UnitContainer, source, destination, overTime));
        }
    }

    public void HideUnit()
    {
        StopAllCoroutines();
        if (CurrentIcon != null)
        {
            CurrentIcon.SetActive(false);
            CurrentIcon = null;
        }

    }

    /// <summary>
    /// The lerp fraction is elapsed time over overTime; with 0.5 s, at 0.25 s the scale is halfway.
    /// The loop ends before the fraction reaches 1, so the final assignment sets the exact target.
    /// Shrinking to zero then hides the icon.
    /// </summary>
    private IEnumerator ScaleUnit(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }

        target.localScale = destination;
        if (destination == Vector3.zero)
        {
            HideUnit();
        }
    }

    /// <summary>
    /// One- and two-digit values both sit 3 units left, three digits 4 and four or more 5. For
    /// example, 250 gives (-4, 0, 0). Negative values take the first branch.
    /// </summary>
    private void SetPositionFor(int counterValue)
    {
        if (counterValue < 10)
            transform.localPosition = Vector3.left * 3f;
        else if (counterValue <= 99)
            transform.localPosition = Vector3.left * 3f;
        else if (counterValue <= 999)
            transform.localPosition = Vector3.left * 4f;
        else if (counterValue >= 1000) 
            transform.localPosition = Vector3.left * 5f;
    }
}
