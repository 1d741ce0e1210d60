/*
 * Lays out three columns of GUI buttons, one each for attacking fighters, attacking bombers and
 * defending fighters. Each button cross-fades its group's Animation to the named clip over 2
 * seconds. The columns sit at x 10, 210 and 410 and every row is placed by hand, so a new button
 * needs its own free Rect.
 */
using UnityEngine;

public class MainScriptC : MonoBehaviour {

public GameObject atackFighters;
public GameObject atackBombers;
public GameObject defendFighters;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// GUI.Button returns true only on the event for the click, so although OnGUI can run several
	/// times a frame, each press starts one cross-fade.
	/// </summary>
	void OnGUI()
	{
	//F atack
	
	if (GUI.Button (new Rect (10,10,150,25), "F - anim_wlot")) 
		atackFighters.transform.animation.CrossFade("anim_wlot", 2);
	
	if (GUI.Button (new Rect (10,40,150,25), "F - anim_wlot2")) 
		atackFighters.transform.animation.CrossFade("anim_wlot2", 2);
		
	if (GUI.Button (new Rect (10,85,150,25), "F - anim_wylot")) 
		atackFighters.transform.animation.CrossFade("anim_wylot", 2);
		
	//animacje pętli
	if (GUI.Button (new Rect (10,130,150,25), "F - anim_loop1")) 
		atackFighters.transform.animation.CrossFade("anim_loop1", 2);
		
	// Loop clips share names across groups, anim_loop1 to anim_loop4 for attacking fighters and up
	// to anim_loop3 for the others. Each call still affects only its own group's Animation.
	if (GUI.Button (new Rect (10,160,150,25), "F - anim_loop2")) 
		atackFighters.transform.animation.CrossFade("anim_loop2", 2);
		
	if (GUI.Button (new Rect (10,190,150,25), "F - anim_loop3")) 
		atackFighters.transform.animation.CrossFade("anim_loop3", 2);

	if (GUI.Button (new Rect (10,220,150,25), "F - anim_loop4")) 
		atackFighters.transform.animation.CrossFade("anim_loop4", 2);
	
	//--------------------------------------------------------------------------------------------------------------------
	//F defend
	if (GUI.Button (new Rect (410,10,150,25), "defF - anim_wlot")) 
		defendFighters.transform.animation.CrossFade("anim_wlot", 2);
		
	// Defending fighters use their own exit and return clips, wylot_i_powrot, wylot_sam and
	// powrot_sam, instead of anim_wylot.
	if (GUI.Button (new Rect (410,50,150,25), "defF - wylot_i_powrot")) 
		defendFighters.transform.animation.CrossFade("wylot_i_powrot", 2);
	
	if (GUI.Button (new Rect (410,80,150,25), "defF - wylot_sam")) 
		defendFighters.transform.animation.CrossFade("wylot_sam", 2);
		
	if (GUI.Button (new Rect (410,110,150,25), "defF - powrot_sam")) 
		defendFighters.transform.animation.CrossFade("powrot_sam", 2);
		
	//animacje pętli
	
	if (GUI.Button (new Rect (410,170,150,25), "defF - anim_loop1")) 
		defendFighters.transform.animation.CrossFade("anim_loop1", 2);
		
	if (GUI.Button (new Rect (410,200,150,25), "defF - anim_loop2")) 
		defendFighters.transform.animation.CrossFade("anim_loop2", 2);
		
	if (GUI.Button (new Rect (410,230,150,25), "defF - anim_loop3")) 
		defendFighters.transform.animation.CrossFade("anim_loop3", 2);
	
	//--------------------------------------------------------------------------------------------------------------------	
	//B atack
	
	if (GUI.Button (new Rect (210,10,150,25), "B - anim_wlot")) 
		atackBombers.transform.animation.CrossFade("anim_wlot", 2);
		
	// Bombers have only entry, exit and three loops, so their column skips the row where fighters
	// have anim_wlot2.
	if (GUI.Button (new Rect (210,85,150,25), "B - anim_wylot")) 
		atackBombers.transform.animation.CrossFade("anim_wylot", 2);
	
	//animacje pętli
		
	if (GUI.Button (new Rect (210,130,150,25), "B - anim_loop1")) 
		atackBombers.transform.animation.CrossFade("anim_loop1", 2);
		
	if (GUI.Button (new Rect (210,160,150,25), "B - anim_loop2")) 
		atackBombers.transform.animation.CrossFade("anim_loop2", 2);
		
	if (GUI.Button (new Rect (210,190,150,25), "B - anim_loop3")) 
		atackBombers.transform.animation.CrossFade("anim_loop3", 2);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
