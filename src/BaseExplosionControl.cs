/*
 * Breaks a base model apart when DestroyBase is called. A coroutine shows the explosion particles,
 * waits two seconds, and then releases the child rigidbodies one by one with an impulse away from
 * the base centre. Once released, each piece fades out through a tint coroutine. FixedUpdate spins
 * whatever is still attached after the explosion starts. SetArms first styles this model like a
 * given planet: it copies the owner's material, the arm rotations and the pose, so the wreck
 * matches the base it replaces.
 */
using UnityEngine;
using System.Collections;

public class BaseExplosionControl : MonoBehaviour
{
	/// <summary>
	/// Every Rigidbody under this object, gathered once in Awake; Degradation releases them from
	/// the last index down to index 0.
	/// </summary>
	Rigidbody[] rigidbodies;
	int[] ranomizer;
	
	public GameObject Explosion;
	public float radius = 125f;
	public float power = 109f;
	bool startRotating;

	public GameObject[] MyArms;
	
	void Awake()
	{
		rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		Explosion.SetActive(false);
		ranomizer = new int[rigidbodies.Length];
		for (int i = 0; i < ranomizer.Length; i++)
			ranomizer[i] = Random.Range(10, 60);
	}

	public void DestroyBase()
	{
		StartCoroutine(Degradation());
	}
	
	void FixedUpdate()
	{			
		// A model with no rigidbody children has nothing to break apart, so it never rotates.
		if (rigidbodies.Length == 0) return;
		if (startRotating == true)
		{
			// Pivoting on the object's own position turns it in place; only pieces still parented
			// to it turn with it.
			transform.RotateAround(transform.position, Vector3.up, 0.01f);
			transform.RotateAround(transform.position, Vector3.back, 0.03f);
		}
	}
	
	IEnumerator Degradation()
	{
                float explosionDelay = 2.0f;
		Explosion.SetActive(true);
		
		ParticleSystem[] particles = Explosion.GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem particle in particles)
		{
			particle.Play();
			particle.enableEmission = true;	
		}
		yield return new WaitForSeconds(explosionDelay);
		startRotating = true;
		
		Vector3 explosionPos = transform.position;
		
		// Pieces are released from the end of the array, one per loop pass, with a pause between
		// them.
		int counter = rigidbodies.Length - 1;
		float delay = 0.3f;
		
		while (counter >= 0)
		{
			rigidbodies[counter].isKinematic = false;
			rigidbodies[counter].AddExplosionForce(power, explosionPos, radius, 1.0f, ForceMode.Impulse);
			// Unparenting lets the piece fly freely instead of following the spinning base
			// transform.
			rigidbodies[counter].transform.parent = null;
			if(rigidbodies[counter].gameObject.renderer)
				StartCoroutine(SetTint(rigidbodies[counter].gameObject.renderer, 1.0f ,0.0f, 0.4f, 2.0f));
			
			yield return new WaitForSeconds(delay);
			counter--;
			
			// The pause shrinks by 6% each time, so the break-up speeds up: 0.3 s, 0.282 s, about
			// 0.265 s, and so on.
			delay *= 0.94f;
		}
		
		foreach (ParticleSystem particle in particles)
			particle.enableEmission = false;
	}
	
	/// <summary>
	/// Waits delay seconds, then swaps in an additive particle shader and interpolates the
	/// _TintColor alpha from source to destination over overTime seconds. The final value is set
	/// explicitly because the loop may end short of it.
	/// </summary>
	IEnumerator SetTint(Renderer target, float source, float destination, float overTime, float delay)
	{
		yield return new WaitForSeconds(delay);
		target.material.shader = Shader.Find("Mobile/Particles/Additive Culled");
		float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.material.SetColor("_TintColor",new Color(1f,1f,1f,Mathf.Lerp(source,destination,(Time.time-startTime)/overTime)));
			yield return null;
		}
		target.material.SetColor("_TintColor", new Color(1f,1f,1f,destination));
		target.rigidbody.isKinematic = false;
	}
	
	void Explode()
	{
		Vector3 explosionPos = transform.position;
		
		// Applies force with an upward modifier of 3 to every rigidbody whose collider lies within
		// radius, and logs each hit name.
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		
		foreach (Collider hit in colliders)
		{
			if (hit && hit.rigidbody)
				hit.rigidbody.AddExplosionForce(power, explosionPos, radius, 3.0f);
			
			Debug.Log("hit.name: " + hit.name);
		}
	}
	
	public void SetArms(NewPlanet origin)
	{
		PlayerColor owner = origin.MyColor;
		switch(owner)
		{
			case PlayerColor.Blue: SetMaterial(origin.GetComponent<NewPlanet>().BlueMaterial); break;
			case PlayerColor.Green: SetMaterial(origin.GetComponent<NewPlanet>().GreenMaterial); break;
			case PlayerColor.Red: SetMaterial(origin.GetComponent<NewPlanet>().RedMaterial); break;
			case PlayerColor.Yellow: SetMaterial(origin.GetComponent<NewPlanet>().YellowMaterial); break;
		}
		BaseArm[] arms = origin.Arms.AllArms;
		for (int i = 0; i < arms.Length; i++)
			MyArms[i].transform.localRotation = arms[i].transform.localRotation;
		transform.position = origin.transform.position;
		transform.rotation = origin.transform.rotation;
	}
	private void SetMaterial(Material material)
	{
		// Every renderer under this object gets the same material, including any inside the
		// explosion object.
		Component[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach (Renderer mr in renderers)
			mr.material = material;
	}
}
