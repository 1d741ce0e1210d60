/*
 * Drives a counter of up to four digits made from one animated GameObject per digit, plus a level
 * label with a unit insignia. setCounterValue clamps the value and picks the increase or decrease
 * animation prefix. It shows only as many digit objects as the value has and centers them. It then
 * asks czyZmienicWartosc which digits differ from the previously shown string, so only those
 * replay. Awake records the starting transform for ResetTransform, and the coroutine helpers move,
 * rotate or scale any transform over time when a caller runs them with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class TDcounterClass : MonoBehaviour
{
    public GameObject trCounterJednosci;
    public GameObject trCounterDziesiatki;
    public GameObject trCounterSetki;
    public GameObject trCounterTysiace;
	
	
    public TextMesh Level;

	// values for coordinates of separate digits on texture
    private float pozX_dlaDziesiatek = 0.79f;
    private float pozX_dlaSetek = 1.58f;
    private float pozX_dlaTysiecy1 = 2.37f;
    private float pozX_dlaTysiecy2 = 0.79f;

	// value that is currently displayed on my top-start button
    public int currentValue = -1;
	// animations could be played in two directions: "na_" - incraese; "re_" - decreace
    private string prefix = "na_";

    /// <summary>
    /// The last digit string shown. czyZmienicWartosc reads the old digits from it, and it is
    /// replaced at the end of each setCounterValue call.
    /// </summary>
    private string curStringValue = "null";
    private string tmpStringValue = "null";

	// for comparing two values - current value and new one
    private string obecneJednosci = "null";
    private string obecneDziesiatki = "null";
    private string obecneSetki = "null";
    private string obecneTysiace = "null";
	
    /// <summary>
    /// Scratch holders for one digit of the old and new value, rewritten on every comparison.
    /// </summary>
    private string noweJednosci = "null";
    private string noweDziesiatki = "null";
    private string noweSetki = "null";
    private string noweTysiace = "null";
	
	public Vector3 initialPosition {get; set;}
	
	public Vector3 initialLocalPosition {get; set;}
	
	public Vector3 initialRotation {get; set;}
	
	public Quaternion initialLocalRotation {get; set;}
	
	public Vector3 initialScale {get; set;}
	
	
	private GameObject Star;
	private GameObject UnitInsignia;
	
	/// <summary>
	/// Captures the transform at startup so it can be restored later. ResetTransform restores only
	/// the local position, rotation and scale; the world position and euler rotation are kept for
	/// callers.
	/// </summary>
	public void Awake()
	{
		initialPosition = transform.position;
		initialLocalPosition = transform.localPosition;
		initialRotation = transform.rotation.eulerAngles;
		
		initialLocalRotation = transform.localRotation;
		
		
		initialScale = transform.localScale;
	}
	
	public void ResetTransform()
	{
		transform.localPosition = initialLocalPosition;
		transform.localRotation = initialLocalRotation;
		transform.localScale = initialScale;
	}

	/// <summary>
	/// The level text is updated on every call, but the insignia is built only on the first one.
	/// Its unit type comes from the parent's name, so a parent whose name contains Bomber gets the
	/// bomber insignia. The insignia is then put on this counter's layer.
	/// </summary>
	public void setLevel(int level){
		Level.text = level.ToString();
		if(UnitInsignia == null)
		{
			if(transform.parent.name.Contains("Fighter"))
			{
				SetInsignia(TdObject.tdoFighter);
			}
			else if(transform.parent.name.Contains("Bomber"))
			{
				SetInsignia(TdObject.tdoBomber);
			}
			else if(transform.parent.name.Contains("Artilery"))
			{
				SetInsignia(TdObject.tdoArtilery);
			}
			UnitInsignia.layer = gameObject.layer;
		}
	}
	
	/// <summary>
	/// Creates the insignia under counterGrpLevel, then makes room for it. The star moves 0.8 right
	/// and the level text 0.4 right, and the insignia sits 1 unit left of the star's new x and 0.2
	/// above its old y. For example, a star at x 0 ends at 0.8 with the insignia at -0.2. Each call
	/// shifts the star and text again. The texture for the given type is set whether or not the
	/// star was found.
	/// </summary>
	public void SetInsignia(TdObject ObjectType)
	{
		Star = transform.FindChild("counterGrpLevel").FindChild("pPlane1").gameObject;		
		float scale = 1f;
		if(Star)
		{
			UnitInsignia = P3Tools.ProduceInsignia(
				TDPrefabManager.GetInstance().UnitIconInsignia, gameObject, 1.8f);
			UnitInsignia.transform.parent = transform.FindChild("counterGrpLevel").transform;

			// The star's position before the shift, from which the insignia takes its y and z;
			// fighters get an extra 0.05 in z.
			Vector3 p = Star.transform.localPosition;
			Star.transform.localPosition = new Vector3(Star.transform.localPosition.x + 0.8f , Star.transform.localPosition.y , Star.transform.localPosition.z);
			Level.transform.localPosition = new Vector3(Level.transform.localPosition.x + 0.4f , Level.transform.localPosition.y , Level.transform.localPosition.z);
			
			if(ObjectType == TdObject.tdoFighter)
			{
				UnitInsignia.transform.localPosition = new Vector3(Star.transform.localPosition.x - scale, p.y + 0.2f, p.z+0.05f);
			}
			else
			{
				UnitInsignia.transform.localPosition = new Vector3(Star.transform.localPosition.x - scale, p.y + 0.2f, p.z);	
			}
		}
		
		UnitInsignia.renderer.material.mainTexture = 
			UnitIconsManager.GetInsigniaFor(ObjectType);
	}
	
	
	/// <summary>
	/// Moves in world space over a duration from GetDistance, which gives a constant 5 units per
	/// second: 10 units takes 2 seconds. A zero distance skips the loop and just snaps to the
	/// destination.
	/// </summary>
	public IEnumerator TranslateCounter(Transform target, Vector3 source, Vector3 destination)
	{
		float overTime = GetDistance(source, destination);
		
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.position = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		// The last frame's fraction stays below 1, so this sets the exact destination.
		target.position = destination;
	}
	
	/// <summary>
	/// Same frame-by-frame interpolation as TranslateCounter, but in local space and over a
	/// duration the caller gives. A duration of zero or less snaps at once.
	/// </summary>
	public IEnumerator LocalTranslateCounter(Transform target, Vector3 source, Vector3 destination, float overTime)
	{	
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		target.localPosition = destination;
	}
	
	/// <summary>
	/// Interpolates euler angles component by component rather than taking the shortest turn. From
	/// 350 to 10 degrees on y, it turns back through 180 instead of turning 20 degrees.
	/// </summary>
	public IEnumerator RotateCounter(Transform target, Vector3 source, Vector3 destination, float overTime)
	{	
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.rotation = Quaternion.Euler(Vector3.Lerp(source, destination, (Time.time - startTime) / overTime));
			yield return null;
		}
		target.rotation = Quaternion.Euler(destination);
	}
	
	
	/// <summary>
	/// Blends quaternions directly instead of euler angles, in local space.
	/// </summary>
	public IEnumerator LocalRotateCounter(Transform target, Quaternion source, Quaternion destination, float overTime)
	{	
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.localRotation = Quaternion.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		target.localRotation = destination;
	}

	/// <summary>
	/// Interpolates local scale over the given duration and ends exactly on the destination.
	/// </summary>
	public IEnumerator ScaleCounter(Transform target, Vector3 source, Vector3 destination, float overTime)
	{	
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		target.localScale = destination;
	}
	
	public float GetDistance(Vector3 source, Vector3 destination)
	{
		float distance = Vector3.Distance(source, destination);
		
		distance *= 0.2f;
		
		return distance;
	}

    /// <summary>
    /// Clamps to 0..9999 because only four digit objects exist. The prefix is re_ only when the
    /// value drops below the current one. Equal or higher values use na_, and so does the first
    /// call while currentValue is still -1. Each digit's animation is named prefix plus digit, such
    /// as na_7.
    /// </summary>
    public void setCounterValue(int tmpValue)
    {
		if(tmpValue > 9999)
			tmpValue = 9999;
		if(tmpValue < 0)
			tmpValue = 0;
		
        if (tmpValue < currentValue)
        {
            prefix = "re_";
        }
        else
        {
         	prefix = "na_";
        }
        tmpStringValue = tmpValue.ToString();
		
        // The ones digit is always visible; higher digits are switched on or off by the length of
        // the new string.
        trCounterJednosci.SetActive(true);
		
		
        // Each layout centers its digits on zero, 1.58 apart: two digits at ±0.79, three at -1.58,
        // 0 and 1.58, and four at ±0.79 and ±2.37. Higher digits take the negative side, left of
        // the ones.
        if (tmpStringValue.Length == 1)
        {
            trCounterDziesiatki.SetActive(false);
            trCounterSetki.SetActive(false);
            trCounterTysiace.SetActive(false);
			
            trCounterJednosci.transform.localPosition = new Vector3(0, 0, 0);
			
            if (czyZmienicWartosc(1, tmpStringValue))
                trCounterJednosci.animation.Play(prefix + tmpStringValue);
        }
        else if (tmpStringValue.Length == 2)
        {
            trCounterDziesiatki.SetActive(true);
            trCounterSetki.SetActive(false);
            trCounterTysiace.SetActive(false);
			
            trCounterJednosci.transform.localPosition = new Vector3(pozX_dlaDziesiatek, 0, 0);
            trCounterDziesiatki.transform.localPosition = new Vector3(-1 * pozX_dlaDziesiatek, 0, 0);
			
            if (czyZmienicWartosc(1, tmpStringValue))
                trCounterJednosci.animation.Play(prefix + tmpStringValue.Substring(1, 1));
			
            if (czyZmienicWartosc(2, tmpStringValue))
                trCounterDziesiatki.animation.Play(prefix + tmpStringValue.Substring(0, 1));
        }
        else if (tmpStringValue.Length == 3)
        {
            // Example, going from 95 to 102: the ones change from 5 to 2, the tens from 9 to 0,
            // and the missing old hundreds count as 0 against 1. So na_2, na_0 and na_1 all play.
            // Going from 102 to 103, only the ones replay.
            trCounterDziesiatki.SetActive(true);
            trCounterSetki.SetActive(true);
            trCounterTysiace.SetActive(false);
			
            trCounterJednosci.transform.localPosition = new Vector3(pozX_dlaSetek, 0, 0);
            trCounterDziesiatki.transform.localPosition = new Vector3(0, 0, 0);
            trCounterSetki.transform.localPosition = new Vector3(-1 * pozX_dlaSetek, 0, 0);
			
            if (czyZmienicWartosc(1, tmpStringValue))
				trCounterJednosci.animation.Play(prefix + tmpStringValue.Substring(2, 1));
			
            if (czyZmienicWartosc(2, tmpStringValue))
                trCounterDziesiatki.animation.Play(prefix + tmpStringValue.Substring(1, 1));
			
			if (czyZmienicWartosc(3, tmpStringValue))
                trCounterSetki.animation.Play(prefix + tmpStringValue.Substring(0, 1));
        }
        else if (tmpStringValue.Length == 4)
        {
            trCounterDziesiatki.SetActive(true);
            trCounterSetki.SetActive(true);
            trCounterTysiace.SetActive(true);
			
            trCounterJednosci.transform.localPosition = new Vector3(pozX_dlaTysiecy1, 0, 0);
            trCounterDziesiatki.transform.localPosition = new Vector3(pozX_dlaTysiecy2, 0, 0);
            trCounterSetki.transform.localPosition = new Vector3(-1 * pozX_dlaTysiecy2, 0, 0);
            trCounterTysiace.transform.localPosition = new Vector3(-1 * pozX_dlaTysiecy1, 0, 0);
			
            if (czyZmienicWartosc(1, tmpStringValue))
                trCounterJednosci.animation.Play(prefix + tmpStringValue.Substring(3, 1));
			
            if (czyZmienicWartosc(2, tmpStringValue))
                trCounterDziesiatki.animation.Play(prefix + tmpStringValue.Substring(2, 1));
			
			if (czyZmienicWartosc(3, tmpStringValue))
                trCounterSetki.animation.Play(prefix + tmpStringValue.Substring(1, 1));
			
			if (czyZmienicWartosc(4, tmpStringValue))
                trCounterTysiace.animation.Play(prefix + tmpStringValue.Substring(0, 1));

        }
        // Stored after the animations so the next call compares against this value and string.
        currentValue = tmpValue;
        curStringValue = tmpStringValue;
    }

    /// <summary>
    /// Compares the digit at the given position counted from the right (1 ones, 2 tens, 3 hundreds,
    /// 4 thousands) in the previous string and the new one, and returns true when they differ. An
    /// old value too short to have that digit counts as 0, so going from 9 to 10 replays the tens.
    /// Positions outside 1 to 4 return false. The new string must have at least that many
    /// characters, which setCounterValue meets by asking only for positions up to its length.
    /// </summary>
    private bool czyZmienicWartosc(int ktoraPozycja, string nowaWartosc)
    {
        if (ktoraPozycja == 1) //jednosci
        {
            //odczytuje ostatni znak curStringValue
            obecneJednosci = curStringValue.Substring(curStringValue.Length - 1, 1);
            //odczytuje ostatni znak nowejWartosci
            noweJednosci = nowaWartosc.Substring(nowaWartosc.Length - 1, 1);

            if (obecneJednosci != noweJednosci)
            {return true;}
            else
            {return false;}
        }

        else if (ktoraPozycja == 2)//dziesiatki
        {
            if (curStringValue.Length > 1)
            {
				// odczytuje druga od konaca cyfre
                obecneDziesiatki = curStringValue.Substring(curStringValue.Length - 2, 1);
            }
            else
            {
                obecneDziesiatki = "0";
            }
			
			noweDziesiatki = nowaWartosc.Substring(nowaWartosc.Length - 2, 1);
			// Logs each tens comparison through DebugLayer.
			DebugLayer.SendLog("obecneDziesiatki " + obecneDziesiatki + ", nowaWartosc.Length " + nowaWartosc.Length
				 , DebugLayer.MessagePriority.LEVEL_0);

            if (obecneDziesiatki != noweDziesiatki)
            {return true;}
            else
            {return false;}
        }

        else if (ktoraPozycja == 3)//setki
        {
            if (curStringValue.Length > 2)
			{
				obecneSetki = curStringValue.Substring(curStringValue.Length - 3, 1);
			}
			else
			{
				obecneSetki = "0";
			}
			
			noweSetki = nowaWartosc.Substring(nowaWartosc.Length - 3, 1);

            if (obecneSetki != noweSetki)
			{
				return true;
			}
            else
			{
				return false;
			}
        }

        else if (ktoraPozycja == 4)//tysiace
        {
			if (curStringValue.Length > 3)
			{
				obecneTysiace = curStringValue.Substring(curStringValue.Length - 4, 1);
			}
			else
			{
				obecneTysiace = "0";
			}
			
			noweTysiace = nowaWartosc.Substring(nowaWartosc.Length - 4, 1);

            if (obecneTysiace != noweTysiace)
            {return true;}
            else
            {return false;}
        }
        else return false;
    }
}
