/*
 * Runs a demo scene from immediate-mode GUI buttons. Bombers fire paired projectiles at a randomly
 * chosen target, three fighters start critical-hit effects against one tower, a counter object is
 * stepped or randomized, and four shot effects fire single shots or bursts. Start plays panel_out
 * on the four panels. liczba holds the counter value in this script and is sent whole to
 * TDcounterClass after each change.
 */
using UnityEngine;
using System.Collections;

public class MainScript : MonoBehaviour {
	
	public GameObject shotFxBlue;
	public GameObject shotFxRed;
	public GameObject shotFxYellow;
	public GameObject shotFxGreen;
	
	public GameObject destroyFxBlue;
	public GameObject destroyFxRed;
	public GameObject destroyFxYellow;
	public GameObject destroyFxGreen;
	
	public GameObject destroyFxBmbrBlue;
	public GameObject destroyFxBmbrRed;
	public GameObject destroyFxBmbrYellow;
	public GameObject destroyFxBmbrGreen;
	
	public GameObject destroyFxTwrBlue;
	public GameObject destroyFxTwrRed;
	public GameObject destroyFxTwrYellow;
	public GameObject destroyFxTwrGreen;
	
	public GameObject demoBomberAtakujacy;
	public GameObject demoFighterCritical_1;
	public GameObject demoFighterCritical_2;
	public GameObject demoFighterCritical_3;
	
	public Transform pociskPrefab;
	
	private int licznikStan=0;
	public GameObject myPanel;
	public GameObject myPanel2;
	public GameObject myPanel3;
	public GameObject myPanel4;
	bool panelIsRotated = false;
	
	public Texture2D guiTestLayoutTexture;
	
	public GUIStyle myGuiStyle;
	
	public GameObject licznik;
	
	private int liczba = 0;
	
	// Use this for initialization
	void Start () {
	myPanel.transform.animation.Play("panel_out");
	myPanel2.transform.animation.Play("panel_out");
	myPanel3.transform.animation.Play("panel_out");
	myPanel4.transform.animation.Play("panel_out");
	}
	
	
	IEnumerator licznikStart()
		{
			string animClipName = string.Empty;
			
			for(int i=0; i<=27; i++)
			{
		
			// The suffix is the last decimal digit of i, so clips go na_0 to na_9 and round again:
			// i = 27 gives na_7. That makes 28 plays in all, 0.05 s apart.
			animClipName = "na_" + i.ToString().Substring(i.ToString().Length-1);
			licznik.animation.Play(animClipName);
			yield return new WaitForSeconds(0.05f);
			}
		
		}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fires two projectiles 0.75 units to either side of the bomber in its own space, both at the
	/// target: bombs when tmpIsBomb is set, otherwise missiles.
	/// </summary>
	void bomberShoot(Transform tmpTarget, bool tmpIsBomb)
	{
	MissileScript.ProjectileTypes type = tmpIsBomb ? MissileScript.ProjectileTypes.bomb : MissileScript.ProjectileTypes.missile;
	// Both projectiles start at the bomber's pose, so the Self-space offsets follow the bomber's
	// facing.
	Transform obj1 = Instantiate(pociskPrefab, demoBomberAtakujacy.transform.position, demoBomberAtakujacy.transform.rotation) as Transform;
		   	 obj1.Translate(new Vector3(-0.75f, 0, 0), Space.Self);
		obj1.GetComponent<MissileScript>().initMe(tmpTarget.position, type, true);
		
		Transform obj2 = Instantiate(pociskPrefab, demoBomberAtakujacy.transform.position, demoBomberAtakujacy.transform.rotation) as Transform;
		   	 obj2.Translate(new Vector3(0.75f, 0, 0), Space.Self);
		obj2.GetComponent<MissileScript>().initMe(tmpTarget.position, type, true);
	}
	
	void OnGUI()
	{
		
		
		if (GUI.Button (new Rect (100,Screen.height-260,150,50), "B vs F - DESTROY")) {
			// The int overload of Random.Range excludes the upper bound and gives 1 to 3. Since 3
			// falls to the else branch, yellow, green and blue are equally likely.
			int rnd = Random.Range(1,4);
			if(rnd==1) bomberShoot(destroyFxYellow.transform, false);
			else if(rnd==2) bomberShoot(destroyFxGreen.transform, false);
			else bomberShoot(destroyFxBlue.transform, false);
		}
		
		if (GUI.Button (new Rect (100,Screen.height-200,150,50), "B vs A - DESTROY")) {
			int rnd = Random.Range(1,4);
			// Same three-way pick among the tower targets, with bombs instead of missiles.
			if(rnd==1) bomberShoot(destroyFxTwrYellow.transform, true);
			else if(rnd==2) bomberShoot(destroyFxTwrGreen.transform, true);
			else bomberShoot(destroyFxTwrBlue.transform, true);
		}
		
		if (GUI.Button (new Rect (100,Screen.height-140,150,50), "F - CRITICAL")) {
			// Each fighter passes its own transform as the unit to copy and the yellow tower as
			// the target. A fighter whose effect is already running ignores the call.
			demoFighterCritical_1.GetComponent<FxCriticalPlane>().initMe(demoFighterCritical_1.transform, destroyFxTwrYellow.transform);
			demoFighterCritical_2.GetComponent<FxCriticalPlane>().initMe(demoFighterCritical_2.transform, destroyFxTwrYellow.transform);
			demoFighterCritical_3.GetComponent<FxCriticalPlane>().initMe(demoFighterCritical_3.transform, destroyFxTwrYellow.transform);
		}
		
		
		
		// Each counter button changes liczba first and then sends the full value. No range is
		// enforced here, so the value can go below zero.
		if (GUI.Button (new Rect (5,5,50,50), "-100")) {
			liczba-=100;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (55,5,50,50), "-10")) {
			liczba-=10;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (105,5,50,50), "minus")) {
			liczba-=1;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (155,5,50,50), "plus")) {
			liczba+=1;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (155,55,100,50), "Losowa")) {
			// Gives a value from 0 to 1999.
			liczba = Random.Range(0,2000);
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (205,5,50,50), "+10")) {
			liczba+=10;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		if (GUI.Button (new Rect (255,5,50,50), "+100")) {
			liczba+=100;
			licznik.GetComponent<TDcounterClass>().setCounterValue(liczba);
		}
		
		
		
		
		
		
		// SHOT and BURST call fireShot on all four colour effects: true selects the single-shot
		// clip and false the burst clip.
		if (GUI.Button (new Rect (Screen.width-105,5,100,50), "SHOT")) {
			shotFxBlue.GetComponent<FighterShotFX>().fireShot(true);
			shotFxGreen.GetComponent<FighterShotFX>().fireShot(true);
			shotFxRed.GetComponent<FighterShotFX>().fireShot(true);
			shotFxYellow.GetComponent<FighterShotFX>().fireShot(true);
		}
		
		if (GUI.Button (new Rect (Screen.width-105,55,100,50), "BURST")) {
			shotFxBlue.GetComponent<FighterShotFX>().fireShot(false);
			shotFxGreen.GetComponent<FighterShotFX>().fireShot(false);
			shotFxRed.GetComponent<FighterShotFX>().fireShot(false);
			shotFxYellow.GetComponent<FighterShotFX>().fireShot(false);
		}
		
		if (GUI.Button (new Rect (Screen.width-225,5,100,50), "DESTROY")) {
			StartCoroutine("blowPlanesUp");
		}
		
		// Fires a burst from the yellow effect only.
		if (GUI.Button (new Rect (Screen.width-335,5,100,50), "HIT DEMO")) {
			shotFxYellow.GetComponent<FighterShotFX>().fireShot(false);
		}
	}
	
	
	/// <summary>
	/// Waits eleven steps of 0.5 s, 5.5 s in total.
	/// </summary>
	IEnumerator blowPlanesUp()
	{
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
		
		yield return(new WaitForSeconds(0.5f));
	}
}
