/*
 * Stages the visual side of a clash. Attacking fighters, attacking bombers, defending fighters and
 * defending artillery each sit in a UnitTriple of three slots, and each attacking group and the
 * defenders have an animated container with a fly-in clip ("anim_wlot") and fly-out clips. The
 * state enums record which groups are in front. Start builds three triples from named children,
 * then SetupUnits fills all four with colour-specific prefabs and hides them; the Show methods
 * then fly groups in and out and return clip lengths for callers to wait on. Shooting calls route
 * unit types to triples. Setup, Update, Stop and the shooting calls do nothing while Use is false.
 */
using UnityEngine;
using System;
using System.Collections;

public class PanelFightShow : MonoBehaviour {
	public Animation AttackerFightersContainer;
	public Animation AttackerBombersContainer;
	public Animation DefendersContainer;
	public BaseContainer baseContainer;
	
	public PlayerColor MyColor;
	
	/// <summary>
	/// Front marks a group that has flown in and is on screen; Off marks one that is hidden or was
	/// never shown, and Update restarts no loop clips for it.
	/// </summary>
	public enum FightersState {Undefined, Front, Off}
	public enum BombersState {Undefined, Front, Back, Off}
	
	/// <summary>
	/// Starts false, so until a caller sets Use, SetupUnits, Update, Stop, ShowUnitsOffScreen and
	/// the shooting methods return at once.
	/// </summary>
	private bool _use = false;
	public bool Use
	{   //gdyby by³o aktywne dalej dzia³a pokazanie i chowanie wojska atakujcego
		set 
		{ 
			_use = value;
		}
		get 
		{ 
			return _use; 
		}
	}
		
	/// <summary>
	/// The first three triples come from named children in Start; the artillery triple is rebuilt
	/// from the defending base on each SetupUnits call.
	/// </summary>
	private UnitTriple AttackersFighterTriple;
	private UnitTriple AttackersBomberTriple;
	private UnitTriple DefendersFighterTriple;
	private UnitTriple DefendersArtileryTriple;
	
	/// <summary>
	/// Recorded by SetupUnits; the defending colour later selects the base that BombersShootingBase
	/// fires at.
	/// </summary>
	private PlayerColor AttackersColor;
	private PlayerColor DefendersColor;
	
	
	
	private BombersState _attbombers;
	public BombersState AttBombers
	{	set 
		{ 
			_attbombers = value;
		}
		get { return _attbombers; }
	}
	private FightersState _attFighters;
	public FightersState AttFighters
	{	set 
		{ _attFighters = value;
		}
		get { return _attFighters; }
	}
	private FightersState _defFighters;
	public FightersState DefFighters
	{	set 
		{ 
			_defFighters = value;
		}
		get { return _defFighters; }
	}
	/// <summary>
	/// Cross-fade time in seconds into the defenders' fly-out clip in ShowDefFightersOffScreen.
	/// </summary>
	private float FadeLength = 0.66f;
	/// <summary>
	/// Created in Start; picks which numbered anim_loop clip Update restarts.
	/// </summary>
	private System.Random rnd;
	
	
	/// <summary>
	/// Bases are indexed by the PlayerColor's integer value.
	/// </summary>
	public P3BaseBehaviour GetBase(PlayerColor color) {
		return baseContainer.GetBaseByIndex((int)color);
	}
	
	//obiekty widoczne w scenie - atakuj¹cy
	public void Start(){	
		// Falls back to searching the scene when no container is assigned or the assigned one
		// holds no bases.
		if (baseContainer == null || baseContainer.GetLength() == 0) {
			DebugLayer.SendLog(" no gameobject for base ");
			baseContainer = FindObjectOfType(typeof(BaseContainer)) as BaseContainer;
		}
		
		baseContainer.Create(MyColor);
				
		// All groups start off screen, so Update restarts no loop until a Show call sets a group
		// to Front.
		AttBombers = BombersState.Off;
  		AttFighters = FightersState.Off;
		DefFighters = FightersState.Off;
		
		rnd = new System.Random();
		
		// Collected once and searched by name; the nine named children below are expected to exist
		// under this object.
		Transform[] AttackersObjects = GetComponentsInChildren<Transform>();
		
		AttackersFighterTriple = new UnitTriple (
			P3Tools.FindObject(AttackersObjects, "Fighter1").gameObject,
			P3Tools.FindObject(AttackersObjects, "Fighter2").gameObject,
			P3Tools.FindObject(AttackersObjects, "Fighter3").gameObject);
		
		AttackersBomberTriple = new UnitTriple (P3Tools.FindObject(AttackersObjects, "Bomber1").gameObject,
			P3Tools.FindObject(AttackersObjects, "Bomber2").gameObject,
			P3Tools.FindObject(AttackersObjects, "Bomber3").gameObject);
		
		DefendersFighterTriple =  new UnitTriple( P3Tools.FindObject(AttackersObjects, "D_Fighter1").gameObject,
			P3Tools.FindObject(AttackersObjects, "D_Fighter2").gameObject,
			P3Tools.FindObject(AttackersObjects, "D_Fighter3").gameObject);
	}
	
	/// <summary>
	/// Start must have run so the three child triples exist; all four triples end hidden, to be
	/// shown later by the Show calls and SetDeffUnitsCount.
	/// </summary>
	public void SetupUnits(PlayerColor AttColor, PlayerColor DefColor) {
		if (!Use) 
			return;			
		
		AttackersColor = AttColor;
		DefendersColor = DefColor;	
		float scale = 1f;
		// Each defending base keeps three artillery slots per attacker colour, starting at index
		// colour * 3: an attacker whose colour value is 2 uses slots 6, 7 and 8.
		DefendersArtileryTriple =  new UnitTriple(
			baseContainer.GetBaseByIndex((int)DefColor).artileryContainers[ ((int)AttColor) * 3 ],
			baseContainer.GetBaseByIndex((int)DefColor).artileryContainers[ ((int)AttColor) * 3 + 1 ],
			baseContainer.GetBaseByIndex((int)DefColor).artileryContainers[ ((int)AttColor) * 3 + 2 ] );
					
		if (AttackersFighterTriple != null) {
			AttackersFighterTriple.SetUnitObject(TDPrefabManager.GetFighterWithOperations(AttackersColor), scale, AttackersColor, TdObject.tdoFighter, false);
		}
		
		if (AttackersBomberTriple != null) {
			AttackersBomberTriple.SetUnitObject(TDPrefabManager.GetBomberWithOperations(AttackersColor), scale, AttackersColor, TdObject.tdoBomber, false);
		}
		
		if (DefendersFighterTriple != null) {
			// The two defending triples pass true as the last argument and take prefabs in the
			// defender's colour.
			DefendersFighterTriple.SetUnitObject(TDPrefabManager.GetFighterWithOperations(DefendersColor), scale, AttackersColor, TdObject.tdoFighter, true);
		}
		
		if (DefendersArtileryTriple != null) {
			DefendersArtileryTriple.SetUnitObject(TDPrefabManager.GetArtileryWithOperations(DefendersColor), scale, AttackersColor, TdObject.tdoArtilery, true);
		}
		AttackersFighterTriple.SetActive(false);
		AttackersBomberTriple.SetActive(false);
		DefendersArtileryTriple.SetActive(false);
		DefendersFighterTriple.SetActive(false);
	}
	
	private void SetBaseContainer(int id) {
	}
	
	
	private GameObject CreateFighter (PlayerColor Color){
		return null;
	}
	
	/// <summary>
	/// Keeps groups in front animating: when a group's clip has finished, a random loop clip is
	/// started.
	/// </summary>
	public void Update(){	
		if(!Use)
			return;
		
		// restart control
		if (AttFighters != FightersState.Off) {
			if (AttackerFightersContainer != null && !AttackerFightersContainer.animation.isPlaying) {
				// Next's upper bound is exclusive, so fighters pick anim_loop1 to anim_loop4 while
				// bombers and defenders pick anim_loop1 to anim_loop3.
				int ran = rnd.Next(1, 5);
				AttackerFightersContainer.animation.Play("anim_loop" + ran.ToString());
			}
		} else if (AttBombers != BombersState.Off) {
			if (AttackerBombersContainer != null && !AttackerBombersContainer.animation.isPlaying) {
				int ran = rnd.Next(1, 4);
				AttackerBombersContainer.animation.Play("anim_loop" + ran.ToString());
			}
		}
		
		if (DefFighters != FightersState.Off) {
			if (DefendersContainer != null && DefendersContainer.animation.isPlaying != true) {
				int ran = rnd.Next(1, 4);
				DefendersContainer.animation.Play("anim_loop" + ran.ToString());
			}
		}
	}
	
	/// <summary>
	/// Sets the bombers' fly-out clip to its last frame before playing it.
	/// </summary>
	public void RefreshAtttackerUnit() {
		AttackerBombersContainer.animation["anim_wylot"].normalizedTime = 1.0f;
		AttackerBombersContainer.animation.Play("anim_wylot");
	}
	
	/*
	 * 	funkcje to aktywowania postaci dla odpowiedniego typu i iloœci 
	 */
	private void ActivateAttFighters(int AttFighters) {
		// The requested count is handed to the triple before it is activated.
		if (!Use) 
			return;
		
		AttackersFighterTriple.StartingUnitCount = AttFighters;
		AttackersFighterTriple.SetActive(true);
	}
	private void ActivateAttBombers(int AttBombers) {
		if (!Use) 
			return;
		
		AttackersBomberTriple.StartingUnitCount = AttBombers;
		AttackersBomberTriple.SetActive(true);
	}
	
	/*
	 *  funkcje do pokazywania atakuj¹cych myœliwców w widoku 
	 */
	public float ShowAttFightersOnScreen(int iaf){
		// Fighters and bombers share the attacker's place on screen, so showing fighters flies the
		// bombers out. A count of 0 marks fighters Off without the fly-in, yet the fly-in clip
		// length is still returned for the caller to wait on.
		gameObject.SetActive(true);
		if (AttackersFighterTriple == null)
			return 0;
		if(iaf == 0){
			AttFighters = FightersState.Off;
		}
		else{
			AttFightersOnScreen();
		}
		ActivateAttFighters(iaf);
		AttBombersOffScreen();
		return AttFightersOnScreenLength();
	}
	/// <summary>
	/// Needs AttackerFightersContainer assigned; there is no zero fallback here.
	/// </summary>
	public float AttFightersOnScreenLength(){
		return AttackerFightersContainer.animation["anim_wlot"].length;
	}
	
	/// <summary>
	/// Mirrors ShowAttFightersOnScreen with the roles of fighters and bombers swapped.
	/// </summary>
	public float ShowAttBombersOnScreen(int iab){
		gameObject.SetActive(true);
		if (AttackersBomberTriple == null)
			return 0;
		if(iab == 0){
			AttBombers = BombersState.Off;
		}
		else{
			AttBombersOnScreen();
		}
		ActivateAttBombers(iab);
		AttFightersOffScreen();
		return AttBombersOnScreenLength();
	}
	public float AttBombersOnScreenLength(){
		return AttackerBombersContainer.animation["anim_wlot"].length;
	}
	
	/*
	 *  funkcje do chowania atakuj¹cych myœliwców w widoku 
	 */
	private void AttFightersOffScreen() {
		// Each on/off helper plays its clip only when the container exists but always updates the
		// state, so Update and ShowUnitsOffScreen follow the state even without animation.
		if (AttackerFightersContainer != null)
			AttackerFightersContainer.animation.Play("anim_wylot");
		AttFighters = FightersState.Off;
	}
	private void AttBombersOffScreen() {
		if (AttackerBombersContainer != null)
			AttackerBombersContainer.animation.Play("anim_wylot");
		AttBombers = BombersState.Off;
	}
	private void AttFightersOnScreen() {
		if (AttackerFightersContainer != null)
			AttackerFightersContainer.animation.Play("anim_wlot");
		AttFighters = FightersState.Front;
	}

	private void AttBombersOnScreen() {
		if (AttackerBombersContainer != null)
			AttackerBombersContainer.animation.Play("anim_wlot");
		AttBombers = BombersState.Front;
	}
	
	
	
	/// <summary>
	/// Zero when no defenders container is assigned, so callers can wait on the result without a
	/// check.
	/// </summary>
	public float DefendUnitsOnScreenLength(){
		if (DefendersContainer)
			return DefendersContainer.animation["anim_wlot"].length;
		return 0.0f;
	}
	
		/// <summary>
		/// Reports the length of the bombers' anim_wlot clip, or 0 without a bombers container.
		/// </summary>
		public float UnitsOffScreenLength(){
		if (AttackerBombersContainer)
			return AttackerBombersContainer.animation["anim_wlot"].length;
		return 0.0f;
	}
		
	//setup funkcje wojsk broni¹cych
	public void SetDeffUnitsCount(int ida, int idf){
		// Applies the artillery count ida; defending fighters get their count from
		// ShowDefFightersOnScreen. The panel is activated even when the method then returns early.
		gameObject.SetActive(true);
		if (DefendersContainer == null)
			return;
		if(DefendersArtileryTriple != null)	{
			DefendersArtileryTriple.StartingUnitCount = ida;
			DefendersArtileryTriple.SetActive(true);
		}
	}
	
	/// <summary>
	/// A count of 0 only marks the defenders Off; otherwise they fly in and the fighter triple
	/// receives the count.
	/// </summary>
	public void ShowDefFightersOnScreen(int idf){
		if(!Use)
			return;
		
		if (DefendersContainer) {
			if (idf == 0) {
				DefFighters = FightersState.Off;
			} else {
				DefFighters = FightersState.Front;
				DefendersContainer.animation.Play("anim_wlot");
				ActivateDefFighters(idf);
			}
		}
	}
	
	/// <summary>
	/// The fighter triple is hidden only after the whole wylot_sam clip has had time to play; Stop
	/// cancels that pending hide along with the other coroutines.
	/// </summary>
	public void ShowDefFightersOffScreen(){
		if (DefendersContainer != null) {
			DefendersContainer.animation.CrossFade("wylot_sam", FadeLength);
			DefFighters = FightersState.Off;
			StartCoroutine(HideTriple(DefendersFighterTriple, DefendersContainer.animation["wylot_sam"].length));
		}
	}
	private IEnumerator HideTriple(UnitTriple triple, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		triple.SetActive(false);
	}

	/// <summary>
	/// Waits one second, then polls every 0.2 s until the fighters' fly-out clip ends before hiding
	/// their triple.
	/// </summary>
	private IEnumerator HideFighters() {
		yield return new WaitForSeconds(1.0f);
		while(AttackerFightersContainer.animation.IsPlaying("anim_wylot")) {
			yield return new WaitForSeconds(0.2f);
		}
		
		if (AttackersFighterTriple != null)
			AttackersFighterTriple.SetActive(false);
	}
	
	private void ActivateDefFighters(int idf) {
		if (DefendersFighterTriple != null) {
			DefendersFighterTriple.StartingUnitCount = idf;
			DefendersFighterTriple.SetActive(true);
		}
	}
	
	public void Stop() {
		if (!Use) 
			return;
		
		// Stopping coroutines first keeps a pending HideTriple from firing after the fight is
		// stopped.
		StopAllCoroutines();
		AttackersFighterTriple.StopUnitsAttack();
		AttackersBomberTriple.StopUnitsAttack();
		DefendersFighterTriple.StopUnitsAttack();
		DefendersArtileryTriple.StopUnitsAttack();
	}
	
	/*
	 * funkcja zajmuj¹ca siê schowaniem ca³ego wojska z ekranu
	 */
	public float ShowUnitsOffScreen(ClashSubPhase ActSubPhase, ClashPhase ActPhase){
		// Returns how long the caller should wait for the fly-out. Defending fighters leave in
		// parallel and add nothing to the result. Attacking fighters are checked before bombers,
		// so only one attacking clip length is returned.
		if (!Use) 
			return 0.0f;
		
		if(DefFighters == FightersState.Front){
			ShowDefFightersOffScreen();
		}
		if(AttFighters == FightersState.Front){
			AttFightersOffScreen();
			return AttFightersOffScreenLength();
		}
		if(AttBombers == BombersState.Front){
			// In the Bombers sub-phase of the Near phase the bombers stay in front, and only the
			// fly-out length is reported.
			if (ActSubPhase == ClashSubPhase.Bombers && ActPhase == ClashPhase.Near) {
				return AttBombersOffScreenLength();
			}
			AttBombersOffScreen();
			return AttBombersOffScreenLength();
		}
		return 0.0f;
	}
	/*
	 * zwracaj¹ca czas schowania atakuj¹cych myœliwców i bombowców z widoku
	 */
	public float AttFightersOffScreenLength(){
		// Both fly-out lengths need their containers assigned; unlike DefendUnitsOnScreenLength
		// there is no zero fallback.
		return AttackerFightersContainer.animation["anim_wylot"].length;
	}
	public float AttBombersOffScreenLength(){
		return AttackerBombersContainer.animation["anim_wylot"].length;
	}
	
	/*
	 *  funkcje usuwaj¹ce obecnie pokazywane obiekty - rodzaje i iloœci wojsk widoczne, ich kat, animacje uderzenia
	 */
	public void ClearUnitsHandlers(){
		// States go Off first so Update stops restarting loops; the triples are kept, and only the
		// unit objects they hold are destroyed.
		DefFighters = FightersState.Off;
  		AttFighters = FightersState.Off;
		AttBombers = BombersState.Off;
		if (AttackersFighterTriple != null) 
			DestroyTriple(AttackersFighterTriple);
		if (AttackersBomberTriple != null) 
			DestroyTriple(AttackersBomberTriple);
		if (DefendersFighterTriple != null) 
			DestroyTriple(DefendersFighterTriple);
		if (DefendersArtileryTriple != null) 
			DestroyTriple(DefendersArtileryTriple);
	}
	
	 private void DestroyTriple(UnitTriple triple) {
		if (triple.GetLeftUnitObject() != null) {
				Destroy(triple.GetLeftUnitObject());
		}
		if (triple.GetMiddleUnitObject() != null) {
				Destroy(triple.GetMiddleUnitObject());
		}
		if (triple.GetRightUnitObject() != null)  {
				Destroy(triple.GetRightUnitObject());
		}
	}
	
	/*
	 * dodatkowe funkcje zwi¹zane z fal¹ na skrzyd³ach wojska atakuj¹cego
	 */
	public void ShowWingWaving() {
		if (!Use) 
			return;
	}
	
	
	/*
	 *  funkcje od powierzchni bojowych - dziaja sie podczas walki, przekazuj¹ odpowiednie informacje dla jednostki sterowania jednostkami, która
	 *  pokazuje atak na obrazkach albo rakiet¹ albo promieniami
	 */
	public void BombersShootingBase(int CoinsEarned, int FuelEarned, float growth, PanelResourcesInfo panelResources, PanelResourcesInfo defenderPanelResources) {
		// The same duration drives the base's resource particles and, one second longer, the
		// bombers' fire at the base transform, so the shooting runs past the particle
		// presentation.
		if (!Use) 
			return;
		
		UnitTriple triple = GetAttackersTriple(TdObject.tdoBomber);
		Transform t = GetBase(DefendersColor).gameObject.transform;
		float duration = GetPhase4PresentationDurationForQuantity(CoinsEarned, FuelEarned, growth);
				
		GetBase(DefendersColor).LaunchParticles(MyColor, CoinsEarned, FuelEarned, growth, duration, panelResources, defenderPanelResources);
		if (triple != null)
			triple.Shooting(duration + 1.0f, t);
	}
	
	public float GetPhase4PresentationDurationForQuantity(int coins, int fuel, float growth) {
		// Each coin adds a term of a geometric series with ratio 1 - growth and first term 2.5 s,
		// so later coins add less; 1 - (1 - growth) is just growth. With growth 0.1 and 2 coins:
		// (1 - 0.81) / 0.1 * 2.5 = 4.75 s.
		float SHORT_BOMBING_SEC = 2.5f;
		
		// Fuel alone gets the flat short bombing time; no coins and no fuel fall through to a
		// series of zero terms, which gives 0 when growth is nonzero.
		if (coins == 0 && fuel > 0) {
			return SHORT_BOMBING_SEC;
		} else if (coins < 28) {
			return ((1.0f - Mathf.Pow(1.0f - growth, coins)) / (1.0f - (1.0f - growth)) ) * SHORT_BOMBING_SEC;
		} else {
			// Beyond 27 coins the series is capped at 27 terms and each extra coin adds 0.15 s:
			// growth 0.1 and 30 coins give about 23.55 + 0.45 = 24.0 s.
			return ((1.0f - Mathf.Pow(1.0f - growth, 27)) / (1.0f - (1.0f - growth)) ) * SHORT_BOMBING_SEC + (coins - 27) * 0.15f;			
		}
	}
	
	/// <summary>
	/// The shooting triple is told its target triple, and the hit triple is told who fired, how
	/// many units it loses and whether the hit is critical; both receive the same Sec value.
	/// </summary>
	public void AttackersShooting(TdObject ShootingUnit, TdObject HitUnit, int DestroyedCount, bool Critical, float Sec) {
		if (!Use)
			return;
		
		UnitTriple
			AttackerTriple = GetAttackersTriple(ShootingUnit),
			DefenderTriple = GetDefendersTriple(HitUnit);	

		if (AttackerTriple != null) {
			AttackerTriple.Shooting(Critical, Sec, DefenderTriple);
		}
		if (DefenderTriple != null) {
			DefenderTriple.BeingHit(ShootingUnit, Critical, DestroyedCount, Sec);
		}
	}
	
	/// <summary>
	/// Mirrors AttackersShooting with the sides swapped.
	/// </summary>
	public void DefendersShooting(TdObject ShootingUnit, TdObject HitUnit, int DestroyedCount, bool Critical, float Sec) {
		if (!Use)
			return;
				
		UnitTriple
			DefenderTriple = GetDefendersTriple(ShootingUnit),
			AttackerTriple = GetAttackersTriple(HitUnit);

		if (DefenderTriple != null) {
			DefenderTriple.Shooting(Critical, Sec, AttackerTriple);
		}
		if (AttackerTriple != null) {
			AttackerTriple.BeingHit(ShootingUnit, Critical, DestroyedCount, Sec);
		}
	}
	
	/// <summary>
	/// Defenders are fighters or artillery, and attackers are fighters or bombers; any other type
	/// fails the assertion and yields null, which the shooting methods skip.
	/// </summary>
	private UnitTriple GetDefendersTriple(TdObject UnitType) {
		if (UnitType == TdObject.tdoFighter) return DefendersFighterTriple;
		if (UnitType == TdObject.tdoArtilery) return DefendersArtileryTriple;
		
		A.ssert(false, "Defender type incorrect: " + UnitType);
		return null;
	}
	
	private UnitTriple GetAttackersTriple(TdObject UnitType) {
		if (UnitType == TdObject.tdoFighter) return AttackersFighterTriple;
		if (UnitType == TdObject.tdoBomber) return AttackersBomberTriple;
		A.ssert(false, "Attacker type incorrect: " + UnitType);
		return null;
	}
}
