/*
 * Flies a spinning missile or bomb model toward a fixed point and detonates it there. initMe,
 * given either a point or a unit, spawns the model as a child and starts its particles. It also
 * launches coroutines that ramp speed and spin up, enable steering after a short delay and
 * schedule a timed detonation. Update turns toward the point, moves forward and detonates within
 * 0.33 units. Detonate destroys a marked target unit, hides the model, spawns an explosion, stops
 * particles and removes the object three seconds later.
 */
using System.Collections;
using UnityEngine;

public class MissileScript : MonoBehaviour
{
	public enum ProjectileTypes
	{
		missile,
		bomb,
		nuke,
	}
	
	/// <summary>
	/// Speed ramps from 0 to 10 units per second over 1 second, and the model's spin ramps from 0
	/// to 50 degrees per second over 1.5 seconds.
	/// </summary>
	private const float maxSpeed = 10.0f;
	private const float speedUpDuration = 1;
	private const float maxRotateSpeed = 50.0f;
	private const float speedUpRotDuration = 1.5f;


	private Transform myTr;

	public Vector3 targetPoint;
	
	public Transform myTarget;
	private UnitWithOperations unitTarget;

	public  GameObject origin_missile;
	public GameObject origin_bomb;
	public ParticleSystem mySmokeRakieta;
	public ParticleSystem mySmokeBomba;
	
	/// <summary>
	/// Filled from the spawned model and null until one is created, which is why the particle loops
	/// fall back to an empty array.
	/// </summary>
	ParticleSystem[] particles;
	
	
	GameObject projectile;
		
	float myDistance;
	
	
	float speed; //Forward speed
	float rotateSpeed;
	float steerDelay = 0.3f;

	float RotationSpeed = 20.0f; //in degrees/second
	bool steer;
	bool isDetonated = false;

	Quaternion lookAtTargetRotation;
	Vector3 atTargetDirection;
	private bool MissileOnHisWay;

	void Start ()
	{

	}

	public bool IsMissileFlying()
	{
		return MissileOnHisWay;	
	}
	
	#region inits
	
	
	/// <summary>
	/// Point-target launch: the missile flies to this fixed point. For nuke no model is made, so
	/// Update does nothing and only AutoDetonate fires, about 1 second plus distance/10 seconds
	/// after launch, with the explosion at the target point.
	/// </summary>
	public void initMe(Vector3 target, ProjectileTypes type, bool destroyTarget)
	{		
		myTr = transform;
		MissileOnHisWay = true;
		
		this.targetPoint = target;
		
		switch(type)
		{
			case ProjectileTypes.missile: 
				projectile = CreateMissile();
				break;	
			case ProjectileTypes.bomb:
				projectile = CreateBomb();
				break;
			case ProjectileTypes.nuke:
				break;
			default: break;
		}
		
		PlayAllParticles();
		
		StartCoroutine(SpeedUpRotation(0, maxRotateSpeed, speedUpRotDuration));
		StartCoroutine(SpeedUp(0, maxSpeed, speedUpDuration));
		
		//do nionczasu az nie uderzy missile
		StartCoroutine(AutoDetonate(1));
		
		StartCoroutine(DelayedSteer(steerDelay));
	}
	
	private void PlayAllParticles()
	{
		foreach(ParticleSystem ps in particles ?? new ParticleSystem[0])
		{
			ps.Play();
		}
	}
	private void StopAllParticles()
	{
		foreach(ParticleSystem ps in particles ?? new ParticleSystem[0])
		{
			ps.Stop();
		}
	}
	
	/// <summary>
	/// Unit-target launch: a null target destroys this object at once. The aim point is the unit's
	/// position taken at launch and is never refreshed. Update steers only to targetPoint, not to
	/// myTarget, so a unit that moves afterwards is not followed.
	/// </summary>
	public void initMe(UnitWithOperations target, ProjectileTypes type, bool destroyTarget)
	{
		if(target == null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		myTr = transform;
		MissileOnHisWay = true;
		
		this.myTarget = target.UnitObject.transform;
		this.unitTarget = target;
		if(target.transform)
		{
			this.targetPoint = target.transform.position;
		}
		
		switch(type)
		{
			case ProjectileTypes.missile: 
				projectile = CreateMissile();
				break;	
			case ProjectileTypes.bomb:
				projectile = CreateBomb();
				break;
			case ProjectileTypes.nuke:
				break;
			default: break;
		}
		
		PlayAllParticles();
		
		StartCoroutine(SpeedUpRotation(0, maxRotateSpeed, speedUpRotDuration));
		StartCoroutine(SpeedUp(0, maxSpeed, speedUpDuration));
		
		//do nionczasu az nie uderzy missile
		StartCoroutine(AutoDetonate(1));
		
		StartCoroutine(DelayedSteer(steerDelay));
	}
	
	#endregion
	
	#region create and setup prefab
	
	private GameObject CreateBomb()
	{
		GameObject obj = Instantiate(origin_bomb, transform.position, Quaternion.identity) as GameObject;
		SetObject(obj.transform, 0.4f);
		particles = obj.GetComponentsInChildren<ParticleSystem>();
		return obj;
	}
	
	private GameObject CreateMissile()
	{
		GameObject obj = Instantiate(origin_missile, transform.position, Quaternion.identity) as GameObject;
		SetObject(obj.transform, 2.5f);
		particles = obj.GetComponentsInChildren<ParticleSystem>();
		return obj;
	}
	
	/// <summary>
	/// Parents the model to this object and zeroes its local offset and rotation, so it moves and
	/// turns with the missile. Bombs are scaled 0.4 and missiles 2.5.
	/// </summary>
	private void SetObject(Transform tr, float scale)
	{
		tr.parent = transform;
		tr.localPosition = Vector3.zero;
		tr.localScale = Vector3.one * scale;
		tr.localRotation = Quaternion.identity;
	}
	
	#endregion
	
	/// <summary>
	/// Does nothing after detonation or when no model exists. The model spins on its own z-axis
	/// while this object steers. Slerp's t is frame time times current speed, so turning gets
	/// sharper as the missile accelerates: at full speed 10 and 60 fps, t is about 0.17.
	/// </summary>
	void Update()
	{
		if(!MissileOnHisWay || projectile == null)
		{
			return;
		}
		
		projectile.transform.Rotate(0,0,rotateSpeed * Time.deltaTime, Space.Self);
		
	    if (steer)
	    {
	        SetTargetDirection(targetPoint);
	        myTr.rotation = Quaternion.Slerp(myTr.rotation, lookAtTargetRotation, Time.deltaTime * speed);
	    }
		
		myDistance = Vector3.Distance(myTr.position, targetPoint);
		
		// Within 0.33 units the missile detonates instead of stepping past the point.
		if(myDistance > 0.33f && !isDetonated)
		{
			myTr.Translate(Vector3.forward * speed * Time.deltaTime);
		}
		else
		{
			Detonate();
		}
	}
	
	/// <summary>
	/// The target unit is destroyed only if it was marked, with false passed so the plane adds no
	/// explosion of its own. The missile's explosion is placed at targetPoint rather than at the
	/// missile. Destruction waits 3 seconds while the stopped particle systems finish their
	/// existing particles.
	/// </summary>
	private void Detonate()
	{
		isDetonated = true;
		
		if(unitTarget != null && unitTarget.DestructOperations.Marked)
		{
			unitTarget.DestructOperations.destroyMe(false);
		}
		
		if(projectile != null)
		{
			projectile.GetComponentInChildren<Renderer>().enabled = false;
		}
		
		TDPrefabManager.MakeExplosion(targetPoint, 0.25f);
		StopAllParticles();
		MissileOnHisWay = false;
		StartCoroutine("delayedDestroy");
	}
	
	/// <summary>
	/// Linear ramp from source to destination over overTime seconds, based on elapsed time. The
	/// final assignment sets the exact end value, since the last frame's fraction stays below 1.
	/// </summary>
	private IEnumerator SpeedUpRotation(float source,float destination,float overTime)
	{
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			rotateSpeed = Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		rotateSpeed = destination;
	}
	
	private IEnumerator SpeedUp(float source,float destination,float overTime)
	{
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			speed = Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		speed = destination;
	}
	
	private IEnumerator DelayedSteer(float overTime)
	{
		yield return new WaitForSeconds(overTime);
		steer = true;
	}
	
	/// <summary>
	/// Timed detonation in case the missile never gets within 0.33 units. After 1 second it
	/// measures the remaining distance and waits the time that takes at full speed; for example, 25
	/// units left means another 2.5 seconds. It then detonates unless that has already happened.
	/// </summary>
	private IEnumerator AutoDetonate(float overTime)
	{
		yield return new WaitForSeconds(overTime);
		float distance = Vector3.Distance(myTr.position, targetPoint);
		
		float myTime = distance / maxSpeed;
		
		yield return new WaitForSeconds(myTime);
		if(!isDetonated)
		{
			Detonate();
		}
	}
	
	private void SetTargetDirection(Vector3 tmpTargetGO)
	{
		atTargetDirection = (new Vector3(tmpTargetGO.x, tmpTargetGO.y, tmpTargetGO.z) - myTr.position).normalized;
    	lookAtTargetRotation = Quaternion.LookRotation(atTargetDirection);
	}
	
	private IEnumerator delayedDestroy()
	{
		yield return new WaitForSeconds(3);
		Destroy(this.gameObject);
	}

}
