/*
 * Plays a critical-hit effect for one unit. initMe clones the unit into a plasma-textured copy,
 * ramps a steering speed, and runs a timed sequence of flares, particles, sound and a growing copy
 * before launching a shot object. Update scrolls the copy's texture and, once the shot is active,
 * turns it toward the target and moves it until it is within 0.5 units. Detonate then makes an
 * explosion, destroys a marked target unit and resets the shot. isCriticalInit is set partway
 * through the sequence and cleared by Detonate, and it gates Update and repeat calls to initMe.
 */
using UnityEngine;
using System.Collections;

public class FxCriticalPlane : MonoBehaviour {
	
	Transform myUnit;
	GameObject plazmaMesh;
    Component[] renderers; 
    public Material plazmaMaterial;
	public GameObject criticalShot;
	public Transform criticalFlares;
	public ParticleSystem criticalParticles;
	Transform myTarget;
	
	float speed =0;
	const float speedUpDuration = 1.5f;
	float maxSpeed = 10f;
	
	float plazmaTextureOffset;
	float plazmaTextureOffsetStep = 0.5f;
	
	float unitScaleRate = 1.001f;
	float unitScaleMax = 1.2f;
	
	bool isCriticalInit = false;
	bool steer = false;
	
	// Use this for initialization
	void Awake () 
	{
		criticalFlares.gameObject.SetActive(false);
		criticalShot.SetActive(false);
		criticalParticles.Stop();
	}
	
	
	
	
	public void initMe(Transform unit, Transform target)
	{
		// Returns early once the sequence has set isCriticalInit, until Detonate clears it.
		if(isCriticalInit) return;
		
		StartCoroutine(SpeedUp( 0, maxSpeed, speedUpDuration ));
        
		//Jestem
		myUnit = unit;
		myTarget = target;
				
		// This must come after myUnit is assigned because the copy is instantiated from it. The
		// copy is built on the first call only and reused after that.
		InitPlazmaMesh();
		
		gameObject.SetActive(true);
		//Sekwencja
		StartCoroutine("sekwencjaCritical", Random.Range(0, 20));
		
	}
	
	void InitPlazmaMesh()
	{
		if(plazmaMesh==null)
		{
			plazmaMesh = Instantiate(myUnit.gameObject, transform.position, transform.rotation) as GameObject;
			plazmaMesh.transform.parent = this.transform;
			renderers = plazmaMesh.GetComponentsInChildren<Renderer>();
			plazmaMesh.transform.localScale = Vector3.one * 0.9f;
		
			foreach(Renderer rend in renderers)  
			{  
			  	rend.material = plazmaMaterial;  
			}
			
			plazmaMesh.gameObject.SetActive(false);	
		}
	}
	
	IEnumerator SpeedUp(float source, float destination, float overTime)
	{ 
	    float startTime = Time.time;
		
	    while (Time.time < startTime + overTime)
	    {
	        // The ramp is linear: with maxSpeed 10 over 1.5 s, speed is about 5 at 0.75 s.
	        speed = Mathf.Lerp(source, destination, (Time.time - startTime)/overTime );
	        yield return null;
	    }
		
	    // Sets the exact end value, because the last loop frame stops just short of it.
	    speed = destination;	
	}
	
	
	IEnumerator sekwencjaCritical(float rnd)
    {	
		
		criticalShot.SetActive(false);
		criticalFlares.gameObject.SetActive(true);
		
		yield return(new WaitForSeconds(rnd/10));
		
		criticalParticles.Play();
		isCriticalInit = true;
		StartCoroutine(RescaleObject(plazmaMesh.transform, plazmaMesh.transform.localScale, Vector3.one * 1.4f, 2.5f));
		
		plazmaMesh.gameObject.SetActive(true);
		
		AudioManager.PlayClip(Resources.Load("Clash/test6") as AudioClip);
		
		criticalFlares.gameObject.SetActive(true);
		criticalFlares.animation.Play();
		
		yield return(new WaitForSeconds(2));
		
		criticalParticles.Stop();
		
		yield return(new WaitForSeconds(0.5f));
		
		plazmaMesh.gameObject.SetActive(false);
		
		criticalShot.SetActive(true);
		steer = true;
	}
	
	IEnumerator RescaleObject(Transform target, Vector3 source, Vector3 destination, float overTime)
	{
	    float startTime = Time.time;
		
	    while (Time.time < startTime + overTime)
	    {
	        target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime)/overTime );
	        yield return null;
	    }
		// Snaps the copy back to 0.9, its starting scale, instead of leaving it at the 1.4 it grew
		// to.
		target.localScale = Vector3.one * 0.9f;
	}
	
	void Detonate()
	{
		if(myTarget!=null) TDPrefabManager.MakeExplosion(myTarget.position, 0.4f);
		
		// The target is destroyed through the UnitWithOperations on its parent, and only when that
		// unit's DestructOperations is marked.
		if(myTarget!=null && myTarget.parent.gameObject.GetComponent<UnitWithOperations>() && myTarget.parent.gameObject.GetComponent<UnitWithOperations>().DestructOperations.Marked)
		{
			myTarget.parent.gameObject.GetComponent<UnitWithOperations>().DestructOperations.destroyMe(false);
		}
		isCriticalInit = false;
		criticalShot.transform.localPosition = Vector3.zero;
		criticalShot.transform.localRotation = Quaternion.identity;
		criticalShot.SetActive(false);
		criticalFlares.gameObject.SetActive(false);
		steer = false;
	}
	
	void Update () 
	{
		if(!isCriticalInit)return;
		
		SetOffsetPlamzaTexture();
		
		if(plazmaMesh!=null)
		{
			foreach(Renderer rend in renderers)  
			{  
			  	rend.material.SetTextureOffset("_MainTex", new Vector2(plazmaTextureOffset, plazmaTextureOffset));  
			}
		}
		
		if(criticalShot.activeSelf)
		{
			// If the target disappears mid-flight, the shot detonates where it is.
			if(myTarget == null) { Detonate(); return; }
			float distance = Vector3.Distance(criticalShot.transform.position, myTarget.position);
			
			// The slerp factor is deltaTime times speed, so turning gets sharper as speed ramps
			// toward 10.
			if(steer)
			criticalShot.transform.rotation = Quaternion.Slerp (criticalShot.transform.rotation, GetTargetDirection(myTarget), Time.deltaTime * speed);
			
			// Within 0.5 units the shot stops moving and detonates instead.
			if(distance > 0.5f)
			criticalShot.transform.Translate(Vector3.forward * Time.deltaTime * speed);
			else Detonate();
		}
	}
	
	Quaternion GetTargetDirection(Transform target)
	{
	 	var relativePos = (new Vector3(target.position.x, target.position.y, target.position.z) - criticalShot.transform.position).normalized;
	 	var rotation = Quaternion.LookRotation(relativePos);
    
	 	return rotation;
	}
	
	void SetOffsetPlamzaTexture()
	{
		plazmaTextureOffset += (plazmaTextureOffsetStep * Time.deltaTime);
		// Wraps the offset to 0 after it passes 1; at a step of 0.5 per second this happens about
		// every two seconds.
		if(plazmaTextureOffset > 1)	plazmaTextureOffset = 0;
	}
}
