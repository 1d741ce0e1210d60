/*
 * Tutorial overlay with an info text, Next and Skip buttons, a step label and one active pointer
 * (arrow, alien hand or circle). Button clicks only set the next and skip flags, which other code
 * reads. Enabling the panel runs a reveal coroutine that shows the alien, then the window, then
 * the pointer, half a second apart. A pointer must be chosen with SetPointerForTutorial before
 * positioning it or hiding it has any effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiTutorialPanel : MonoBehaviour
{
    public enum PointerType
    {
        Arrow,
        AlienHand,
        Circle,
        Count,
        /// <summary>
        /// The switch does not handle Count and None, so choosing them leaves the previous pointer
        /// in place.
        /// </summary>
        None
    };
    public UISprite TextArea;
    public UIAtlas Atlas;

    public UILabel InfoText;
	
	public GameObject NextButton;
	public GameObject SkipButton;

    public GameObject Arrow;
    public GameObject AlienHand;
    public GameObject Circle;
    public GameObject Alien;
	public GameObject Window;
	GameObject 		  activePointer;

	public UILabel	  StepNum; 
 
    GameObject container { get { return this.gameObject; } }
    public bool next { get; set; }
    public bool skip { get; set; }
	
    /// <summary>
    /// The Next button starts hidden and both flags start cleared.
    /// </summary>
    public void Awake()
    {
		SetNextButtonActive( false );
        next = false;
		skip = false;
    }

    public void OnClickNext()
    {
        next = true;
    }

	public void OnClickSkip()
	{
		skip = true;
	}

    public void SetPointerForTutorial(PointerType type)
    {
        switch (type)
        {
            case PointerType.Arrow:
                activePointer= Arrow;
                break;
            case PointerType.AlienHand:
                activePointer = AlienHand;
                break;
            case PointerType.Circle:
                activePointer = Circle;
                break;
        }
		
		if (activePointer == null)
			return;
    }

    /// <summary>
    /// The x and y of posXY are added to startPos's x and z, and the height is fixed at 1.5. For
    /// example, startPos (2,0,4) with posXY (1,3) gives (3,1.5,7).
    /// </summary>
    public void PointerPosition(Vector3 startPos, Vector2 posXY)
    {
		if (activePointer == null)
			return;
		
		float x		   =  posXY.x;
        float z        =  posXY.y;

        Vector3 camPos = startPos;
        camPos.x += x;
        camPos.z += z;
        camPos.y =  1.5f;


        activePointer.transform.position = camPos;
    }

	public void PointerPosition(Vector3 startPos, Vector2 posXY,Vector2 angle)
	{
			PointerPosition( startPos ,  posXY);
            // The pitch comes from angle.x and the yaw from angle.y, with no roll.
            activePointer.transform.localRotation = Quaternion.Euler (new Vector3(angle.x, angle.y, 0));
	}

	public void HidePointer()
	{
        if (activePointer != null && activePointer.activeSelf)
        {
            activePointer.SetActive(false); 
        }
	}
	
	public void  SetNextButtonActive( bool val )
	{
		NextButton.SetActive( val );
	}
	
	public void SetStepNum( int current, int all)
	{
		// For example, current 2 and all 5 gives "Step: 2/5".
		StepNum.text	=	"Step: "+current+"/"+all;
	}

    void OnEnable() { StartCoroutine(Show()); }
    /// <summary>
    /// Uses unscaled real time, so each half-second wait is unaffected by Time.timeScale, though it
    /// still advances one frame at a time.
    /// </summary>
    IEnumerator Show()
    {
        float ShortTime = 0;

        Alien.SetActive( true );
        ShortTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < ShortTime)
        {
            yield return null;
        }
        Window.SetActive( true );
        ShortTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < ShortTime)
        {
            yield return null;
        }
        if (activePointer != null)
        {
            activePointer.SetActive(true);
        }
    }
};
