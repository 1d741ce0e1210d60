/*
 * Spins about the local up axis at rotacjaMult degrees per second; Reset restores 40.
 */
using UnityEngine;

public class testRotacja : LorraTix {
	public CrossbowGameControl cgc;
	public float rotacjaMult = 40.0f;
	void Start(){
	}
 	void Update ()
	{
	    transform.Rotate(Vector3.up * rotacjaMult * Time.deltaTime);
	}
	
	void Reset(){
		rotacjaMult = 40.0f;
	}
}
