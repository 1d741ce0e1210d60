/*
 * Hides five asteroid objects and stops their animations at start, and holds a launcher that
 * randomly starts idle asteroids with a random turn and size.
 */
using System;
using UnityEngine;
 
public class SpaceRimAsteroids : MonoBehaviour
{
/// <summary>
/// Random.Range(0, 60) on ints returns 0 to 59, and only a roll of 1 launches, giving each idle
/// asteroid a 1 in 60 chance per call.
/// </summary>
private int asteroidChance = 60;
	public bool isZooming = true;
	public GameObject asteroid_1;
	public GameObject asteroid_2;
	public GameObject asteroid_3;
	public GameObject asteroid_4;
	public GameObject asteroid_5;
	private int tmpRand;
	private float tmpScale;
 
    private void Start () 
   	{	
		// Asteroids begin hidden and still, so a launch is what first shows and animates them.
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
   	}
    private void Update ()
   	{ 
   		if (isZooming)
   		{
   		}
   	}
   	
	private void asteroidsLauncher	()
	{
		// An asteroid already playing its animation is left alone; the roll happens only once it
		// has finished.
		if (asteroid_1.transform.animation.isPlaying != true)
		{
			tmpRand = UnityEngine.Random.Range(0, asteroidChance);
			tmpScale = UnityEngine.Random.Range(0.8f, 2.5f);
			if (tmpRand == 1)
			{
				// Rotate adds to the current heading, so repeated launches accumulate turns of 30
				// to 360 degrees rather than setting an absolute angle.
				asteroid_1.transform.Rotate(0, UnityEngine.Random.Range(30.00f, 360.00f), 0);
				// A uniform scale between 0.8 and 2.5 keeps the asteroid's proportions.
				asteroid_1.transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
				// The object is activated before Play because Start left it inactive.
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
