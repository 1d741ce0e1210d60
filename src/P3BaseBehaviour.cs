/*
 * Places a player's base model at that player's planet and tints it with the planet's colour
 * material. It animates the six arms, the position and the rotation with coroutines that
 * interpolate over time. Defending bombers appear as a three-unit group with a 3D counter that
 * steps down after a delay when bombers are lost. Captured resources appear as coin and barrel
 * particles while Coins and Fuel move from the defender's panel to the attacker's. SetBase must
 * run before Show, SetDefendersCount, DestroyDefendersBomberTriple or Restore, because it fills
 * the planet, renderer cache, bomber group, counter and initial pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class P3BaseBehaviour : MonoBehaviour
{
	/// <summary>
	/// Each value selects one slot of the arms array through GetArmId, so arms must hold at least
	/// six transforms in this order.
	/// </summary>
	private enum Arms {Selector= 0, Fighters, Bombers, Artilery, EmptyArm1, EmptyArm2}
	/// <summary>
	/// Three consecutive entries per player colour, starting at (int)color*3; a colour whose value
	/// is 2 uses entries 6, 7 and 8.
	/// </summary>
	public GameObject[] artileryContainers;
	/// <summary>
	/// HideArm and ShowArm look up the child "gBazaCaleRamie6" on each arm they touch, and
	/// GetBaseReturnDuration reads the "ramieSkladA" clip on arms[0].
	/// </summary>
	public Transform[] arms;
	
	public GameObject CoinOrigin;
	public GameObject BarrelOrigin;
	
	/// <summary>
	/// Built once by the first SetDefendersBomberTriple call and reused afterwards.
	/// </summary>
	UnitTriple DefendersBomberTriple;
	TDcounterClass DefBomberCounter;
	
	Transform origin;
	NewPlanet originPlanet;
	/// <summary>
	/// Cached by SetBase; SetMaterial and Show iterate it, so both fail if SetBase has not run.
	/// </summary>
	Component[] renderers;
	
	/// <summary>
	/// Used as the particle start lifetime, as the delay before each coin is credited and, times
	/// 1.5, in the coin origin's destroy time.
	/// </summary>
	float SingleCoinLifeTime = 2.5f;
	float SingleBarrelLifeTime = 3.0f;
	
	float duration = 3.0f;	// duration of every gui animation transition
	
	/// <summary>
	/// Captured at the end of SetBase after the base is moved onto the planet; Restore returns here
	/// and OffScreen heads for twice this position.
	/// </summary>
	Vector3 initPosition = Vector3.zero;
	Quaternion initRotation = Quaternion.identity;
	
	/// <summary>
	/// Zoom and IsReady place the base at y = -zoomOutFactor * (1 - zoom * zoomPercent): zoom 1
	/// gives -15 * 0.65 = -9.75 and zoom 2 gives -15 * 0.3 = -4.5.
	/// </summary>
	float zoomOutFactor = 15.0f;
	float zoomPercent = 0.35f;

	/// <summary>
	/// Enabled and disabled together with the renderers in Show, which also asks the origin planet
	/// to set their alpha.
	/// </summary>
	public UISprite[] DefencePower;

	int GetArmId(Arms arm){
		switch(arm){
			case Arms.Selector: return 0;
			case Arms.Fighters: return 1;
			case Arms.Bombers: return 2;
			case Arms.Artilery: return 3;
			case Arms.EmptyArm1: return 4;
			case Arms.EmptyArm2: return 5;
			default: return 0;
		}
	}
	/// <summary>
	/// Adds the arms[0] clip length to the transition time; with a 2 second clip this gives 5
	/// seconds, which DelayedDestroy waits before removing bombers.
	/// </summary>
	public float GetBaseReturnDuration(){
		return duration + arms[0].animation["ramieSkladA"].length; // defensive animation's lenghth is always the same
	}
	
	public float GetBaseOnScreenLength(){
		return duration;
	}
	
	/// <summary>
	/// Turns all six arms about the local up axis over duration and always returns 5. Red and Green
	/// use -105, -70, -35, 0, 35 and 70 degrees. Other colours subtract -120, giving 15, 50, 85,
	/// 120, 155 and 190. Without an origin planet it falls back to the blue player's planet and
	/// logs a warning.
	/// </summary>
	public float PrepareForPhase1(){
		float delta = 5.0f;
		if (originPlanet)
		{
		   PlanetArms arm = originPlanet.Arms;
		}
		else{
			originPlanet = FindOrigin(PlayerColor.Blue);
			DebugLayer.SendWarning("Unable to find origin / get blue", DebugLayer.MessagePriority.LEVEL_ALL);
		}
		float deformAngle = 0; // applies only to artifats not the selector itself - the selector is always pointing upwards
		if ((originPlanet.MyColor == PlayerColor.Red) || originPlanet.MyColor == PlayerColor.Green)
		{
			TransformTo(Arms.Selector, - 105f  - deformAngle);
			TransformTo(Arms.Fighters, -70 - deformAngle);
			TransformTo(Arms.Bombers, -35 - deformAngle);			
			TransformTo(Arms.Artilery, -0 - deformAngle);
			TransformTo(Arms.EmptyArm1, 35 - deformAngle);
			TransformTo(Arms.EmptyArm2, 70 - deformAngle);
		}
		else
		{
		deformAngle = -120f;
		TransformTo(Arms.Selector,- 105f  - deformAngle);
		TransformTo(Arms.Fighters, -70 - deformAngle);
		TransformTo(Arms.Bombers, -35 - deformAngle);			
		TransformTo(Arms.Artilery, 0 - deformAngle);
		TransformTo(Arms.EmptyArm1, 35 - deformAngle);
		TransformTo(Arms.EmptyArm2, 70 - deformAngle);
	}
return delta;
	}
	
	void Update () {	// cheat for disabling and enabling new arm configuration
		// Checked every frame, and only while this component is enabled, so holding the key keeps
		// snapping the arms to their initial yaws.
		if (Input.GetKey(KeyCode.A)){
			SetInitialArmsPosition();
		}
	}
	
	/// <summary>
	/// Each call starts its own rotation from the arm's current local rotation.
	/// </summary>
	void TransformTo(Arms myArm, float angle){
			int iarm = GetArmId(myArm);
			StartCoroutine_Auto(QuaternionRotate(arms[iarm], arms[iarm].localRotation, Quaternion.AngleAxis(angle, Vector3.up), duration));
	}
	
	/// <summary>
	/// The first call builds the group from the colour's three containers, fills it with bombers at
	/// scale 0.65, stops their propellers and hides it. It then creates a hidden counter showing 0.
	/// Later calls only hide the existing group and return, keeping what the first call built.
	/// </summary>
	void SetDefendersBomberTriple(PlayerColor color){
		if (DefendersBomberTriple!=null)
		{
			DefendersBomberTriple.SetActive(false);
			return;
		}
		float unitfactor = 0.65f;
		DefendersBomberTriple = new UnitTriple(artileryContainers[(int)color*3],artileryContainers[(int)color*3+1],artileryContainers[(int)color*3 + 2]);
		if (DefendersBomberTriple!=null)
		{
			// The three units are then cast to BomberWithOperations, so the prefab from
			// TDPrefabManager must produce that type.
			DefendersBomberTriple.SetUnitObject(TDPrefabManager.GetBomberWithOperations(color),unitfactor, color, TdObject.tdoBomber, true);
			((BomberWithOperations) DefendersBomberTriple.LeftUnit).StopPropellers();
			((BomberWithOperations) DefendersBomberTriple.MiddleUnit).StopPropellers();
			((BomberWithOperations) DefendersBomberTriple.RightUnit).StopPropellers();
			DefendersBomberTriple.SetActive(false);
			
		}
		// The counter is parented to the parent of the colour's first container and turned 180
		// degrees about Y.
		DefBomberCounter = P3Tools.ProduceCounter(TDPrefabManager.GetInstance().Counter3D,artileryContainers[(int)color*3].transform.parent.gameObject,0,3,1.7f);
		DefBomberCounter.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
		// Count and counter start at 0 and stay hidden until SetDefendersCount and
		// DestroyDefendersBomberTriple change them.
		DefendersBomberTriple.StartingUnitCount=0;
		DefBomberCounter.setCounterValue(0);
		DefBomberCounter.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Needs the group and counter created by SetBase; sets the group's starting count and the
	/// displayed number to the same value.
	/// </summary>
	public void SetDefendersCount(int bombersCount){
		DefendersBomberTriple.StartingUnitCount =bombersCount;
		DefBomberCounter.setCounterValue(bombersCount);
	}
	
	/// <summary>
	/// Does nothing when the counter shows less than 1; otherwise it reveals the group and counter
	/// at once, and the losses follow after the base finishes moving.
	/// </summary>
	public void DestroyDefendersBomberTriple(int destroyed, float overTime){
		if (DefBomberCounter.currentValue<1)
			return;
		DefBomberCounter.gameObject.SetActive(true);
		DefendersBomberTriple.SetActive(true);
		StartCoroutine(DelayedDestroy(destroyed,overTime));
	}
	
	/// <summary>
	/// Waits the transition plus the arms[0] clip, then applies the losses to the group and counts
	/// the display down from its current value.
	/// </summary>
	IEnumerator DelayedDestroy(int destroyed,float overTime){
		float delay = GetBaseReturnDuration();
		
		yield return new WaitForSeconds(delay);	// duration of defensive animation
		DefendersBomberTriple.BeingHit(TdObject.tdoBomber,false,destroyed,overTime);
		StartCoroutine(ChangingCounters(DefBomberCounter.currentValue - destroyed, overTime));
	}
	
	/// <summary>
	/// Steps the display ten times, each after duration / 10, through (start - target) * k / 10 +
	/// target for k = 9 down to 0, using integer division. With a current value of 5 and 2
	/// destroyed, the target is 3 and start is 6: k = 9 shows 5, k = 5 shows 4, and k = 0 ends on
	/// 3.
	/// </summary>
	IEnumerator ChangingCounters(int targetValue, float duration){
		int startValue = DefBomberCounter.currentValue + 1;
		int changeCount = 10;
		float oneChangeTime = duration / changeCount;
		while (changeCount>0)
		{
			changeCount--;
			DefBomberCounter.setCounterValue((startValue-targetValue)*changeCount/10+targetValue);
			yield return new WaitForSeconds	(oneChangeTime);
		}
		yield break;
	}
	
	/// <summary>
	/// Picks a yaw per colour (other colours keep 0), spawns a coin and a barrel emitter at (0,
	/// -4.5, 0) tilted -25 degrees, and runs both transfer coroutines side by side.
	/// </summary>
	public void LaunchParticles(PlayerColor color,int coins, int fuel, float growth, float overTime, PanelResourcesInfo panelresources, PanelResourcesInfo defenderPanelResources){
		Vector3 rotation = new Vector3(-25f,0f,0f);
		switch(color){
			case PlayerColor.Red : rotation.y = 125f; break;
			case PlayerColor.Blue: rotation.y = -125f; break;
			case PlayerColor.Green: rotation.y = -55f; break;
			case PlayerColor.Yellow: rotation.y = 55f; break;
			default: break;
		}
		GameObject COrigin = GameObject.Instantiate(CoinOrigin, new Vector3(0f,-4.5f,0f), Quaternion.Euler(rotation)) as GameObject;
		GameObject FOrigin = GameObject.Instantiate(BarrelOrigin, new Vector3(0f,-4.5f,0f), Quaternion.Euler(rotation)) as GameObject;
		// Each emitter outlives its particles: with overTime 3, coins are removed after 3 + 3.75 =
		// 6.75 seconds and barrels after 3 + 4.5 = 7.5 seconds.
		COrigin.gameObject.AddComponent<AfterTimeDestroy>().timeToDestroy = overTime + SingleCoinLifeTime*1.5f;
		FOrigin.gameObject.AddComponent<AfterTimeDestroy>().timeToDestroy = overTime + SingleBarrelLifeTime*1.5f;
		
		StartCoroutine(SetCoinParticles(COrigin.GetComponent<ParticleSystem>(),coins,growth, panelresources,defenderPanelResources));
		StartCoroutine(SetFuelParticles(FOrigin.GetComponent<ParticleSystem>(),fuel,coins,overTime, panelresources,defenderPanelResources));
	}
	
	/// <summary>
	/// Emits one barrel per step, with the step count equal to the truncated natural log of val and
	/// at least 1. Each step waits overTime / count and moves val / count fuel, and any remainder
	/// is moved at the end. For val 50, ln 50 is about 3.9, giving 3 barrels of 16 fuel and a final
	/// 2. A val of 0 returns before the emitter starts.
	/// </summary>
	IEnumerator SetFuelParticles(ParticleSystem FuelParticles, int val,int coins,float overTime, PanelResourcesInfo panelResources, PanelResourcesInfo defenderPanelResources){
		if (val == 0)
			yield break;
		float time = 0;
		FuelParticles.startLifetime = SingleBarrelLifeTime;
		FuelParticles.enableEmission = true;
		FuelParticles.Play();
		int fuelBarrelCnt = (int) Mathf.Log(val);
		DebugLayer.SendLog("emit value : " +(int) Mathf.Log10(val), DebugLayer.MessagePriority.LEVEL_ALL);
		if ((fuelBarrelCnt == 0) && (val > 0))
			fuelBarrelCnt = 1;
		int alreadyAdded = 0;
		int cnt = 0;
		while (cnt < fuelBarrelCnt){
				time = overTime / fuelBarrelCnt;
				yield return new WaitForSeconds	(time);
				FuelParticles.Emit(1);
				DebugLayer.SendLog("emit 1 fuel barrel ");
				int thisStepAdd = val / fuelBarrelCnt;
				panelResources.Fuel += thisStepAdd;
				defenderPanelResources.Fuel -= thisStepAdd;
				alreadyAdded += thisStepAdd;
			cnt++;
		}
		// Integer division can leave up to count - 1 fuel unmoved by the loop; this settles the
		// totals to exactly val.
		panelResources.Fuel += (val - alreadyAdded);
		defenderPanelResources.Fuel -= (val - alreadyAdded);
	}
	
	/// <summary>
	/// Emits one coin per unit of val. The wait before coin k is 2.5 * (1 - growth)^(k - 1),
	/// clamped to 0.15..2.5: growth 0.2 gives 2.5, 2.0, 1.6 and 1.28 seconds. Each coin starts its
	/// own GrabResources, so the credits trail the emissions by one coin lifetime.
	/// </summary>
	IEnumerator SetCoinParticles(ParticleSystem CoinParticles, int val, float growth, PanelResourcesInfo panelResources, PanelResourcesInfo defenderPanelResources){
		float time = 0;
		CoinParticles.startLifetime = SingleCoinLifeTime;
		CoinParticles.enableEmission = true;
		CoinParticles.Play();
		int cnt = 1;
		while (cnt < val+1){
			time = SingleCoinLifeTime * Mathf.Pow(1.0f - growth, cnt -1);
			time = Mathf.Clamp(time, 0.15f, 2.5f);
			yield return new WaitForSeconds	(time);
			StartCoroutine(GrabResources(panelResources, defenderPanelResources));
			CoinParticles.Emit(1);
			cnt++;
		}
	}
	
	/// <summary>
	/// Waits one coin lifetime so the one-coin transfer and sound land when that coin's particle
	/// ends.
	/// </summary>
	IEnumerator GrabResources(PanelResourcesInfo panelresources, PanelResourcesInfo defenderPanelResources){
		yield return new WaitForSeconds(SingleCoinLifeTime);
		panelresources.Coins += 1;
		defenderPanelResources.Coins -= 1;
		AudioManager.PlayClip(Resources.Load("Clash/test8")as AudioClip);
	}
	/// <summary>
	/// Returns early when the arm's local rotation already reads Euler (80, 315, 0). Otherwise it
	/// plays the clip unless one is already playing and turns the arm's child to that rotation over
	/// the clip's length.
	/// </summary>
	void HideArm(Arms arm){
		int iarm = GetArmId(arm);
		if (arms[iarm].localRotation.eulerAngles == new Vector3(80f,315f,0f))
			return;
			if (!arms[iarm].animation.isPlaying)
				arms[iarm].animation.Play("ramieRozkladA");
			Transform armControl = arms[iarm].FindChild("gBazaCaleRamie6");
			StartCoroutine(QuaternionRotate(armControl, armControl.localRotation, Quaternion.Euler(new Vector3(80f,315f,0f)), arms[iarm].animation["ramieRozkladA"].length ));
	}
	
	/// <summary>
	/// Turns the arm's child to 315 degrees about up over overTime, then plays the clip only after
	/// that turn has had time to finish.
	/// </summary>
	IEnumerator ShowArm(Arms arm, float overTime){
		int id = GetArmId(arm);
		Transform armControl = arms[id].FindChild("gBazaCaleRamie6");
		StartCoroutine(QuaternionRotate(armControl, armControl.localRotation, Quaternion.AngleAxis(315,Vector3.up), overTime));
		yield return new WaitForSeconds(overTime);
		arms[id].animation.Play("ramieSkladA");
	}
	
	/// <summary>
	/// Scans every GUI corner, so when several panels share the colour the last one wins; returns
	/// null when none matches.
	/// </summary>
	NewPlanet FindOrigin(PlayerColor color){
		NewPlanet ToRet=null;
		for (int iCorner =0; iCorner < GuiCorners.AllGuiCorners().Corners.Length; iCorner++)
		{
			
			if (GuiCorners.AllGuiCorners().Corners[iCorner].Panel.Color == color){
				ToRet = GuiCorners.AllGuiCorners().Corners[iCorner].Panel.MyPlanet;
			}
		}
		return ToRet;
	}
	
	/// <summary>
	/// The steps run in order: find the planet, move onto its base, build the bomber group, cache
	/// every child renderer, apply the colour material, record the pose, then hide. A colour
	/// outside the four cases leaves the materials unchanged.
	/// </summary>
	public void SetBase(PlayerColor color){
		originPlanet = FindOrigin(color);
		origin = originPlanet.transform;
		
		transform.position = originPlanet.Base.transform.position;
		transform.rotation = originPlanet.Base.transform.rotation;
		SetDefendersBomberTriple(color);
		renderers = GetComponentsInChildren<Renderer>();
		switch (color){
			case PlayerColor.Blue: SetMaterial(origin.GetComponent<NewPlanet>().BlueMaterial);
				break;
			case PlayerColor.Green: SetMaterial(origin.GetComponent<NewPlanet>().GreenMaterial);
				break;
			case PlayerColor.Red: SetMaterial(origin.GetComponent<NewPlanet>().RedMaterial);
				break;
			case PlayerColor.Yellow: SetMaterial(origin.GetComponent<NewPlanet>().YellowMaterial);
				break;
		}
		// Recorded after the move onto the planet base, so Restore returns the base there rather
		// than to its scene position.
		initPosition = transform.position;
		initRotation = transform.localRotation;
		Show(false);
	}
	
	/// <summary>
	/// Applies to every cached renderer; any renderer carrying AutoBlink additionally gets its
	/// material's shader switched.
	/// </summary>
	void SetMaterial(Material material){
		foreach (Renderer renderer in renderers){
			renderer.material = material;
			if (renderer.gameObject.GetComponent<AutoBlink>()!=null){
				renderer.material.shader = Shader.Find("Mobile/Particles/Additive Culled");
			}
		}
	}
	
	/// <summary>
	/// Disabling the component also triggers OnDisable, which resets the arms, and stops Update.
	/// Enabling makes the planet recompute the defence sprites' alpha before they are shown.
	/// </summary>
	public void Show(bool val){
		foreach (Renderer rend in renderers){
			rend.enabled = val;
		}
		this.enabled = val;
		if (val)
			originPlanet.GetAlphaFromDefenceFactor(DefencePower, originPlanet.MyColor);
		foreach (UISprite defPower in DefencePower){
			defPower.enabled = val;
		}
	}
	
	/// <summary>
	/// Runs whenever the component is disabled, including through Show(false), so a hidden base
	/// always has its arms back at 60-degree spacing.
	/// </summary>
	void OnDisable(){
		SetInitialArmsPosition();
	}
	
	/// <summary>
	/// Stops every running coroutine on this object, pending coin, fuel and counter steps included.
	/// It then moves the base to y = -15 * 3.5 = -52.5 with identity rotation and folds the arms as
	/// SetArms does.
	/// </summary>
	public void Centre(){
		AudioManager.PlayClip(Resources.Load("Clash/test0") as AudioClip);
		StopAllCoroutines();
		Vector3 vZoom = Vector3.zero;
		vZoom.y = -zoomOutFactor*3.5f;
		StartCoroutine(BaseReposition(transform, transform.position, vZoom, duration));
		StartCoroutine(QuaternionRotate(transform, transform.localRotation, Quaternion.identity, duration));
		SetArms();
	}
	
	/// <summary>
	/// Hides Selector and EmptyArm1 and turns the other four arms to 275, 95, 0 and 180 degrees
	/// about up over duration.
	/// </summary>
	void SetArms(){
		HideArm(Arms.Selector);
		HideArm(Arms.EmptyArm1);
		StartCoroutine_Auto(QuaternionRotate(arms[GetArmId(Arms.Fighters)], arms[GetArmId(Arms.Fighters)].localRotation, Quaternion.AngleAxis(275,Vector3.up), duration));
		StartCoroutine_Auto(QuaternionRotate(arms[GetArmId(Arms.Artilery)], arms[GetArmId(Arms.Artilery)].localRotation, Quaternion.AngleAxis(95,Vector3.up), duration));
		StartCoroutine_Auto(QuaternionRotate(arms[GetArmId(Arms.Bombers)], arms[GetArmId(Arms.Bombers)].localRotation, Quaternion.identity, duration));
		StartCoroutine_Auto(QuaternionRotate(arms[GetArmId(Arms.EmptyArm2)], arms[GetArmId(Arms.EmptyArm2)].localRotation, Quaternion.AngleAxis(180,Vector3.up), duration));
	}
	
	/// <summary>
	/// Snaps instantly, with no coroutine: arm i gets yaw 240 + 60 * i, which is 240, 300, 360,
	/// 420, 480 and 540, and a zero local position.
	/// </summary>
	public void SetInitialArmsPosition(){
		for (int iRamie=0;iRamie<arms.Length; iRamie++){
			arms[iRamie].localRotation = Quaternion.Euler(new Vector3(0,240+iRamie*60,0));
			arms[iRamie].localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Hides the bomber group and counter. Over a fixed 3 seconds it returns the base and arms to
	/// the SetBase pose and the SetInitialArmsPosition yaws, and brings back the two arms SetArms
	/// hid. Running coroutines are not stopped first.
	/// </summary>
	public void Restore(){
		float overTime = 3.0f;
		DefendersBomberTriple.SetActive(false);
		DefBomberCounter.gameObject.SetActive(false);
		
		StartCoroutine_Auto(BaseReposition(transform, transform.position, initPosition, overTime));
		StartCoroutine_Auto(QuaternionRotate(transform, transform.localRotation, initRotation, overTime));
		for (int i = 0; i < arms.Length; i++)
		{
			StartCoroutine_Auto(QuaternionRotate(arms[i], arms[i].localRotation, Quaternion.Euler(new Vector3(0,240+i*60,0)), overTime));
		}
		AudioManager.PlayClip(Resources.Load("Clash/test9")as AudioClip);
		StartCoroutine_Auto(ShowArm(Arms.Selector, overTime));
		StartCoroutine_Auto(ShowArm(Arms.EmptyArm1, overTime));
	}
	
	/// <summary>
	/// Stops all coroutines before the early-return check, so a call at the current zoom still
	/// cancels running transitions. It returns only when both the position and a zero rotation
	/// already match. Otherwise it plays a sound, runs two background zoom steps, folds the arms
	/// and moves the base to the zoom target.
	/// </summary>
	public void Zoom(int zoom,BackgroundManager background){
		StopAllCoroutines();
		Vector3 vZoom = Vector3.zero;
		vZoom.y = -zoomOutFactor;
		// Vector3 equality in Unity is approximate, so a base that ended a lerp exactly at the
		// target counts as arrived.
		if (transform.position==vZoom*(-(zoom*zoomPercent)+1)){
			if (transform.localRotation.eulerAngles==Vector3.zero)
				return;
		}
		AudioManager.PlayClip(Resources.Load("Clash/test7")as AudioClip);
		background.Zoom(0.1f,0.15f,0.0f,false);
		background.Zoom(0.32f,0.48f,2.0f,true);
		SetArms();
		StartCoroutine(BaseReposition(transform, transform.position, vZoom*(-(zoom*zoomPercent)+1), duration));
		StartCoroutine(QuaternionRotate(transform, transform.localRotation, Quaternion.identity, duration));
	}
	
	/// <summary>
	/// Compares only the position with the zoom target for that phase, not the rotation; phase 1 is
	/// ready at y = -9.75.
	/// </summary>
	public bool IsReady(int phase){
		int iPhase = phase;
		Vector3 vZoom = Vector3.zero;
		vZoom.y = -zoomOutFactor;
		if (transform.position==vZoom*(-(iPhase*zoomPercent)+1))
			return true;
		else return false;
	}
	
	/// <summary>
	/// Moves the base to twice its initial position, along the line from the world origin, without
	/// hiding it.
	/// </summary>
	public void OffScreen(){
		StopAllCoroutines();
		StartCoroutine_Auto(BaseReposition(transform, transform.position, initPosition*2, duration));
	}
	
	/// <summary>
	/// Hides the base after dur seconds, which also resets the arms through OnDisable.
	/// </summary>
	IEnumerator DelayedOff(float dur){
		yield return new WaitForSeconds(dur);
		Show(false);
	}
	
	/// <summary>
	/// Interpolates the world position by elapsed / overTime on each frame, then sets the
	/// destination exactly, because the last frame usually stops short of t = 1. An overTime of 0
	/// skips the loop and jumps straight to the destination.
	/// </summary>
	IEnumerator BaseReposition(Transform target, Vector3 source, Vector3 destination, float overTime){
		
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
	        target.position = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
	        yield return null;
	    }
		target.position = destination;
	}
	
	/// <summary>
	/// Same timing as BaseReposition, applied to the local position.
	/// </summary>
	IEnumerator LocalReposition(Transform target, Vector3 source, Vector3 destination, float overTime){
		
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
	        target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
	        yield return null;
	    }
		target.localPosition = destination;
	}
	
	/// <summary>
	/// Two of these running on one transform both write every frame. Centre, Zoom and OffScreen
	/// stop all coroutines first, so only their new ones remain.
	/// </summary>
	IEnumerator QuaternionRotate(Transform target, Quaternion source, Quaternion destination, float overTime){
		
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
	        target.localRotation = Quaternion.Lerp(source, destination, (Time.time - startTime) / overTime);
	        yield return null;
	    }
		target.localRotation = destination;
	}
	
	/// <summary>
	/// Same timing as BaseReposition, applied to the local scale.
	/// </summary>
	IEnumerator BaseRescale(Transform target, Vector3 source, Vector3 destination, float overTime){
		
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
	        target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
	        yield return null;
	    }
		target.localScale = destination;
	}
}
