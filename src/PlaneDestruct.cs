/*
 * Turns a plane into a wreck. destroyMe hides the intact model, spawns an animated wreck that
 * removes itself near the end of its animation and can add an explosion. It runs only once until
 * ResetDestroyedFlag clears the flag. DelayedDestroy does the same after a random delay, and hitMe
 * spawns a temporary copy of the hidden Ricochet child.
 */
using System.Collections;
using UnityEngine;


public class PlaneDestruct : MonoBehaviour
{
	public Transform planeOriginal;
	
	public GameObject destroyedPlaneOrigin;
	
	
	private Transform Ricochet;
	
	private bool _marked = false;
	public bool Marked { 
		get{
			return _marked;
		} 
		set{
			_marked = value;
		} 
	}
	
	private bool alreadyDestroyed = false;
	
	void Awake()
	{			
		// Ricochet stays hidden as a template; hitMe clones it rather than showing it.
		Ricochet = transform.FindChild("Ricochet");
		
		if(Ricochet)
			Ricochet.gameObject.SetActive(false);
	}
	
	public void destroyMe(bool makeExplosion)
	{
		if(alreadyDestroyed) return;		
		alreadyDestroyed = true;
		
		gameObject.SetActive(true);
		planeOriginal.gameObject.SetActive(false);
		
		MakePlaneExplode();
		
		if(makeExplosion)
		{
			TDPrefabManager.MakeExplosion(transform.position, 0.4f);
		}
		
		if(Ricochet)
			Ricochet.gameObject.SetActive(false);
	}
	
	
	void MakePlaneExplode()
	{
		// Parenting the wreck, setting its local scale to one and then unparenting it leaves the
		// wreck with this object's world scale.
		GameObject tank = Instantiate(destroyedPlaneOrigin, transform.position, transform.rotation) as GameObject;
		
		tank.transform.parent = transform;
		tank.transform.localScale = Vector3.one;
		
		tank.transform.parent = null;
		
		Transform[] childrenTr = tank.GetComponentsInChildren<Transform>();		
		
		foreach(Transform tr in childrenTr)
		{
			tr.gameObject.layer = gameObject.layer;
		}
		
		tank.animation.Play();
		
		// The wreck is removed 0.33 seconds before its destroy animation ends.
		tank.AddComponent<TimeDestroy>().timeToDestroy = tank.animation["anim_destroy"].length - 0.33f;
	}
	
	
	public void DelayedDestroy(float sec, bool makeExplosion)
	{
		// Picks a random delay between 0 and sec seconds; for example, sec 2 might give 1.234.
		float rand = Random.Range(0,sec*1000);
		rand = rand / 1000;
		StartCoroutine(DelayedDestroyAfterTime(rand, makeExplosion));
	}
	
	private IEnumerator DelayedDestroyAfterTime(float overTime, bool makeExplosion)
	{
		yield return new WaitForSeconds(overTime);
		destroyMe(makeExplosion);
	}
	
	public void ResetDestroyedFlag()
	{
		alreadyDestroyed = false;
		Marked = false;
	}
	
	public void hitMe(float Sec)
	{
		if(alreadyDestroyed) return;
		
		if(gameObject.activeSelf && Ricochet != null)
		{
			GameObject obj = Instantiate(Ricochet.gameObject, Ricochet.transform.position, Ricochet.transform.rotation) as GameObject;
			
			obj.SetActive(true);
			
			obj.AddComponent<AfterTimeDestroy>().timeToDestroy = Sec;
			
			obj.transform.parent = transform;
			
			obj.transform.localScale = Vector3.one;
		}
		
	}
	
	IEnumerator animateRichochets(float Sec)
	{
		Ricochet.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(Sec);
		
		Ricochet.gameObject.SetActive(false);
	}
}
