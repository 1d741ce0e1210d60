/*
 * Animates a layered space background: three planet transforms turn slowly about Y while idle, and
 * during a zoom they rise at speeds chosen so each reaches its height limit in the requested
 * duration, with a particle emitter running and asteroids launched at random. When a layer reaches
 * its limit, the ResetBG coroutine drives all layers back down to zero height. The public flags
 * isZooming and isReturning are shared by Update, startZooming and the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class NaviSkyRot : MonoBehaviour
{
/// <summary>
/// Particle emission rate used while zooming; emission is 0 otherwise.
/// </summary>
private int particlesZoomRate = 60;
/// <summary>
/// Upper bound for Random.Range(0, asteroidChance), which returns 0 to 59 here; only a roll of 1
/// launches, so each idle asteroid has a 1 in 60 chance per zooming frame.
/// </summary>
private int asteroidChance = 60;
	public ParticleSystem particlesZoom;
	public GameObject asteroid_1;
	public GameObject asteroid_2;
	public GameObject asteroid_3;
	public GameObject asteroid_4;
	public GameObject asteroid_5;
	private int tmpRand;
	private float tmpScale;
   	public Transform plan_BG;
   	public Transform plan_inner;
   	public Transform plan_outer;
   	private float rotationSpeed_BG = 0.2f;
   	private float rotationSpeed_outer = 0.6f;
   	private float rotationSpeed_inner = 1f;
	    private float zoomingSpeed_BG;
	    private float zoomingSpeed_outer;
	    private float zoomingSpeed_inner;
   	/// <summary>
   	/// Y heights at which zooming stops, also the distances used to derive the zoom speeds.
   	/// </summary>
   	private float zoomingMax_BG = 4f;
   	private float zoomingMax_outer = 10f;
    private float zoomingMax_inner = 20f;
   	public bool isZooming = false;
   	public bool isReturning = false;
 
    private void Start () 
   	{	
		asteroid_1.SetActive(false);
  		asteroid_2.SetActive(false);
  		asteroid_3.SetActive(false);
		asteroid_4.SetActive(false);
  		asteroid_5.SetActive(false);
		asteroid_1.transform.animation.Stop();
		asteroid_2.transform.animation.Stop();
		asteroid_3.transform.animation.Stop();
		asteroid_4.transform.animation.Stop();
		asteroid_5.transform.animation.Stop();	
		particlesZoom.emissionRate = 0;
   	}
    private void Update ()
   	{ 

    	// With only isReturning set, Update leaves movement to ResetBG; idle rotation happens only
    	// when neither flag is set.
    	if (isZooming || isReturning)
    	{
    		if (isZooming)
    		{
				// The zoom continues only while all three layers are below their limits; the first
				// to reach its limit ends it.
				if (plan_BG.position.y < zoomingMax_BG &&
					plan_outer.position.y < zoomingMax_outer &&
					plan_inner.position.y < zoomingMax_inner)
				{
	    			plan_BG.Translate(0, zoomingSpeed_BG * Time.deltaTime, 0);
	   				plan_inner.Translate(0, zoomingSpeed_inner * Time.deltaTime, 0);
	    			plan_outer.Translate(0, zoomingSpeed_outer * Time.deltaTime, 0);
					asteroidsLauncher();
				}
				else
				{
					isZooming = false;
					isReturning = true;
					// Starts ResetBG and marks the layers as returning, then re-arms zooming with
					// speeds for a 30-second duration, e.g. 4 / 30 ≈ 0.13 units per second for the
					// background.
					startZooming(false, 0); 
					startZooming(true, 30.0f); 
				}
   			
   			}
   		}
   		else
   		{
    		// Idle rotation in degrees per second: 0.2 for the background, 0.6 outer, 1 inner.
    		plan_BG.Rotate (Vector3.up, rotationSpeed_BG * Time.deltaTime);
    		plan_inner.Rotate (Vector3.up, rotationSpeed_inner * Time.deltaTime);
    		plan_outer.Rotate (Vector3.up, rotationSpeed_outer * Time.deltaTime);
    	}
   	}
   
	public void startZooming (bool tmpIsZooming, float tmpDuration)
   	{
   		isZooming = tmpIsZooming;
   		if (isZooming) 	
   		{
   			// Speed is limit divided by duration, e.g. a duration of 10 gives 0.4, 1 and 2 units
   			// per second for background, outer and inner.
   			zoomingSpeed_BG = zoomingMax_BG / tmpDuration;
   			zoomingSpeed_outer = zoomingMax_outer / tmpDuration;
   			zoomingSpeed_inner = zoomingMax_inner / tmpDuration;
   			particlesZoom.emissionRate = particlesZoomRate;
   		} 
   		else 
   		{
   			isZooming = false;
   			isReturning = true;
   			this.StartCoroutine("ResetBG");
   		}
   	} 
   	
    /// <summary>
    /// Every 0.02 s moves each layer down by its zoom speed times the frame delta times 1000; once
    /// all three are at or below zero height, it clears isReturning and snaps them to local
    /// position zero.
    /// </summary>
    private IEnumerator ResetBG()
	{
		particlesZoom.emissionRate = 0;
	    for (int tmpSteps = 0; tmpSteps <= 100000000; tmpSteps++) 
	    {
		    plan_BG.Translate (0, -zoomingSpeed_BG * Time.deltaTime * 1000, 0);
		    plan_inner.Translate (0, -zoomingSpeed_inner * Time.deltaTime * 1000, 0);
		    plan_outer.Translate (0, -zoomingSpeed_outer * Time.deltaTime * 1000, 0);
		    yield return new WaitForSeconds(0.02f);
			if (plan_BG.position.y <= 0.00f &&
				plan_inner.position.y <= 0.00f &&
				plan_outer.position.y <= 0.00f)
			{
				isReturning = false;
				plan_BG.localPosition = new Vector3(0, 0.00f, 0);
				plan_inner.localPosition = new Vector3(0, 0.00f, 0);
				plan_outer.localPosition = new Vector3(0, 0.00f, 0);
				break;
			}
	    }
	} 

	/// <summary>
	/// For each asteroid whose animation is not playing, rolls the launch chance; a launched
	/// asteroid is turned a further 30 to 360 degrees about Y, given a uniform scale between 0.8
	/// and 2.5, activated and its animation played.
	/// </summary>
	private void asteroidsLauncher	()
	{
		if (asteroid_1.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				asteroid_1.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				asteroid_1.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				asteroid_1.SetActive(true);
				asteroid_1.transform.animation.Play();
			}
		}
		if (asteroid_2.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				asteroid_2.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				asteroid_2.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				asteroid_2.SetActive(true);
				asteroid_2.transform.animation.Play();
			}
		}
		if (asteroid_3.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				asteroid_3.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				asteroid_3.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				asteroid_3.SetActive(true);
				asteroid_3.transform.animation.Play();
			}
		}
		if (asteroid_4.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				asteroid_4.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				asteroid_4.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				asteroid_4.SetActive(true);
				asteroid_4.transform.animation.Play();
			}
		}
		if (asteroid_5.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				asteroid_5.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				asteroid_5.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				asteroid_5.SetActive(true);
				asteroid_5.transform.animation.Play();
			}
		}
	}
} 
