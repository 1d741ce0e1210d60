/*
 * Runs a dragon cut scene. PlayIntro starts the camera and dragon intro animations, fades lights
 * through the SetLight coroutine, and drives the fire and child bulbs at set fractions of the
 * dragon clip. It then hands off to the looping DragonEyes coroutine. StartOutro turns the bulbs
 * off and fades the scene light down. Awake must run first, because it collects the bulbs and
 * darkens both lights.
 */
using UnityEngine;
using System.Collections;

public class MGSnailballCutScenes : MonoBehaviour {

	public GameObject oDragon;
	public Transform trDragonJaw;
	
	public ParticleSystem oDragonFire;
	
	private BulbSequencer[] bulbs;
	
	public Light SceneLight;
	public Light pointDragonLight;
	
	public float timeToNextBulb = 0.12f;
	
	/// <summary>
	/// These are the targets the intro fades reach; Reset reuses the range value.
	/// </summary>
	private float pointDragonLightMax = 3.5f;
	private float pointDragonRangeMax = 5.65f;
	private float sceneLightMax = 0.45f;
	
	void Awake() {
		bulbs = GetComponentsInChildren<BulbSequencer>();
		
		Reset();
	}
	
	public void Reset() {
		SceneLight.intensity = 0;
		pointDragonLight.intensity = 0;
		pointDragonLight.range = pointDragonRangeMax;
	}
	
	public void StartOutro() {
		DragoOutro();
		
		foreach(var bulb in bulbs) {
			bulb.GetBulbsOff();
		}
		
		// The fade starts from the current intensity, and SetLight disables the light once it
		// reaches zero.
		StartCoroutine(SetLight(SceneLight, SceneLight.intensity, 0f, 3));
	}
	
	
	public void DragoCatch(PlayerColor player) {
		// The guard stops repeated calls from restarting the clip and sound mid-play.
		if (!oDragon.transform.animation.IsPlaying("dragon_catch")) {
			AudioManager.PlayClip(Resources.Load("FPG_Snailball_sound_eat") as AudioClip);
			oDragon.transform.animation.CrossFade("dragon_catch");
			
			oDragon.transform.eulerAngles = GetRotationToPlayer(player);
			
		}
	}
	
	public void DragoOutro() {
		if (!oDragon.transform.animation.IsPlaying("dragon_catch")) {
			AudioManager.PlayClip(Resources.Load("FPG_Snailball_sound_outro") as AudioClip);
			oDragon.transform.animation.CrossFade("dragon_catch");
		
		}
	}
	
	public void SkipIntro() {
		transform.animation["camera_intro"].time = 1f;
		SceneLight.intensity = sceneLightMax;
	}
	
	public IEnumerator PlayIntro() {
		var dragonIntro = oDragon.animation;
		var dragonIntroState = oDragon.animation["dragon_intro"];
		
		transform.animation.Play("camera_intro");
		
		dragonIntro.CrossFade(dragonIntroState.clip.name);
		
		// For example, a 6-second intro gives 3 seconds here, so the point light fades in over 4
		// seconds and out over 3.
		var overTime = dragonIntroState.length * 0.5f;
		
		StartCoroutine(SetLight(pointDragonLight, pointDragonLight.intensity, pointDragonLightMax, overTime+1));

		// Delay until the dragon has opened his mouth
		while(dragonIntroState.normalizedTime < 0.3f) {
			yield return null;
		}
		
		AudioManager.PlayClip(Resources.Load("FPG_Snailball_sound_intro") as AudioClip);
		
		// Delay again until he starts blowing fire
		while(dragonIntroState.normalizedTime < 0.5f) {
			yield return null;
		}
		
		oDragonFire.Play();
		
		// Delay until the fire subsidies
		while(dragonIntroState.normalizedTime < 0.9f) {
			yield return null;
		}
		oDragonFire.Stop();
		
		// Start lighting up the bulbs
		
		foreach(var bulb in bulbs) {
			bulb.GetBulbsOn(timeToNextBulb);
		}
		
		StartCoroutine(SetLight(SceneLight, SceneLight.intensity, sceneLightMax, 4));
		
		// Leave the dragon for a while
		yield return new WaitForSeconds(3);
		
		// Fade out the light around the dragon
		StartCoroutine(SetLight(pointDragonLight, pointDragonLight.intensity, 0f, overTime));
		StartCoroutine(DragonEyes());
	}
	
	/// <summary>
	/// Intensity is interpolated by the elapsed fraction. With overTime 4, after 1 second it is a
	/// quarter of the way there. If overTime is zero or less, the loop is skipped and the
	/// destination is set directly.
	/// </summary>
	private IEnumerator SetLight(Light target, float start, float destination, float overTime) {
		float startTime = Time.time;
		
		while(Time.time < startTime + overTime) {
			target.intensity = Mathf.Lerp(start, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		
		target.intensity = destination;
		
		if(target.intensity == 0)
		{
			target.enabled = false;
		}
	}
	
	public IEnumerator DragonEyes() {
		if (!oDragon.animation.isPlaying) {
			oDragon.animation.CrossFade("dragon_eyes");
			// The range excludes 4, giving 0 to 3, which is cast to PlayerColor.
			int temporaryRandom = UnityEngine.Random.Range(0, 4);
			
			oDragon.transform.eulerAngles = GetRotationToPlayer((PlayerColor)temporaryRandom);
		}
		
		yield return new WaitForSeconds(oDragon.animation["dragon_eyes"].length);
		
		// Each pass starts a fresh copy of itself, so the loop never ends.
		StartCoroutine(DragonEyes());
	}
	
	public Vector3 GetRotationToPlayer(PlayerColor player) {
		// Any colour not matched keeps a yaw of 0.
		float yRotation=0f;
		if (player == PlayerColor.Red) {
			yRotation = 355f;
		} else if (player == PlayerColor.Blue) {
			yRotation = 125f;
		} else if (player == PlayerColor.Green) {
			yRotation = 170f;
		} else if (player == PlayerColor.Yellow) {
			yRotation = 300f;
		}
		return new Vector3(0, yRotation, 0);
	}
}
