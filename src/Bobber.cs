/*
 * Drives a bobber through one round of the fishing mini-game run by FishingGameControl. While the
 * controller's stan_gry is w_trakcie, each frame compares the controller's globalnyCzas with two
 * random thresholds: falstart triggers a CPU false start (udawaj), and czasZanurzenia triggers the
 * bite (branie). ResetujSplawik must be called before each round. It resurfaces the bobber, draws
 * new thresholds, schedules lowering of the shark fin and checks the current round against
 * sharkTurns. sharkTurns is drawn once in Start. On a shark round the shark bite plays just before
 * the bite, and the CPU false start is reported again.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bobber : MonoBehaviour
{
	#region Publiczne

	public enum FloatState
	{
		dryfuj,
		udawaj,
		branie,
		wylawiaj
	}

	public FloatState _state { get; set; }

	#endregion Publiczne


	#region Elementy Unity

	public GameObject bobberMesh;
	public GameObject sharkMesh;
	public GameObject sharkFin;

	#endregion Elementy Unity

	#region Prywatne

	/// <summary>
	/// Round numbers on which the shark appears: three by default, or one when ShortMiniGames is
	/// set in Awake.
	/// </summary>
	private int[] sharkTurns = new int[3];

	#region Zmienne Czasowe

    private float czasZanurzenia;
    #endregion Zmienne Czasowe

	private float sharkDefaultYPosition;
	private FishingGameControl _control;
    private bool turaRekina;
	#endregion Prywatne

	void Awake()
	{
        if (BuildSettings.Instance.ShortMiniGames)
	    {
            sharkTurns = new int[1];
	    }
		_control = FindObjectOfType<FishingGameControl>();
        
	}

	void Start()
	{
		sharkFin.animation["fullLoop"].speed = 0.5f;
		sharkDefaultYPosition = sharkFin.transform.position.y;
		
		LosujTuryDlaRekina();
	}

    public void LosujTuryDlaRekina()
    {
        // Candidates are rounds 1 to iloscRund-1; with iloscRund 5 that is {1,2,3,4}, and after
        // Shuffle the first sharkTurns.Length entries are kept. There must be at least as many
        // candidates as sharkTurns entries, or lista[i] is out of range.
        var lista = new int[_control.iloscRund - 1];

        for (int i = 0; i < lista.Length; i++)
        {
            lista[i] = i + 1;
        }
        lista.Shuffle();

        for (int i = 0; i < sharkTurns.Length; i++)
        {
            
        sharkTurns[i] = lista[i];
            Debug.Log("turaRekina:  " + sharkTurns[i]);
        }
    }

    public void IsShark()
    {
        // Cleared first so a shark flag from the previous round does not carry over; set if the
        // current round matches any entry.
        turaRekina = false;

        for (int i = 0; i < sharkTurns.Length; i++)
        {
            if (_control.PobierzBiezacaRunde() == sharkTurns[i])
            {
                turaRekina = true;
                
            }
        }
    }
	
	public void ResetujSplawik(){
		
		// Wynurz sets the state to wylawiaj at once, so DetermineCurrentState cannot fire udawaj
		// or branie until the resurface animation ends and the state returns to dryfuj.
		StartCoroutine (Wynurz());
		// With int arguments Random.Range gives 6 to 17. With czasZanurzenia 10, falstart lies
		// between 6 and 8, so the false start comes at least 2 seconds before the bite.
		czasZanurzenia = UnityEngine.Random.Range(6,18);
        falstart = UnityEngine.Random.Range(6f, czasZanurzenia - 2f);
		StartCoroutine (UkryjPletwe());
        IsShark();
    }

    #region Particles Setup

	public ParticleEmitter WaterSurfaceSplash;
	public ParticleEmitter WaterFountain;
	public ParticleSystem Bubbles;

	/// <summary>
	/// The three flags map in order to the surface splash, the fountain and the bubbles.
	/// </summary>
	private void SetParticles(bool emit2, bool emit3, bool emit4)
	{
		WaterSurfaceSplash.emit = emit2;
		WaterFountain.emit = emit3;
		Bubbles.enableEmission = emit4;
	}
	#endregion
	public void Dryfuj()
	{
		if (!bobberMesh.animation.IsPlaying("bobber_idle"))
			bobberMesh.animation.Play("bobber_idle");
	}
    private float falstart;
	/// <summary>
	/// Entering udawaj blocks the check at DetermineCurrentState from calling this again until the
	/// state changes.
	/// </summary>
	private void Udawaj()
	{
		_control.FalstartCPU();
		_state = FloatState.udawaj;
	}
    

    public bool CzyTuraRekina()
    {
        return turaRekina;
    }

	/// <summary>
	/// Nothing is decided or processed unless the controller reports the game as in progress.
	/// </summary>
	void Update(){
		if (_control.stan_gry != FishingGameControl.stan_rozgrywki.w_trakcie)
			return;

		// Obliczenie stanu plywaka
		DetermineCurrentState();
		// Wykonanie akcji dla danego stanu
		ProcessCurrentState();
        if (_lastState != _state) _lastState = _state;
	}

	private FloatState _lastState;

	private void DetermineCurrentState()
	{
		if (_control.stan_gry != FishingGameControl.stan_rozgrywki.w_trakcie)
            return;
        
        // Fires at most once per cycle, because the state then becomes udawaj and later branie.
        if (_state != FloatState.udawaj && _state != FloatState.branie
            && _control.globalnyCzas > falstart)
        {
            Udawaj();
        }
            
        // Starts the shark bite half a second before the bite on shark rounds. The isPlaying check
        // stops it from restarting every frame in that window.
        if(_control.globalnyCzas > czasZanurzenia -0.5f && turaRekina
            && !sharkMesh.animation.isPlaying)
		{
			sharkMesh.SetActive(true);
			sharkMesh.animation.Play("Shark_bite");
			AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_sharkOut") as AudioClip);
		}

		// The bite: globalnyCzas is reset to 0 immediately, so the controller's clock restarts
		// from the moment of the bite. The bobber sound plays only when no shark is present.
		if (_state != FloatState.branie && _control.globalnyCzas > czasZanurzenia)
		{
			Branie();
			if (turaRekina)
			{
				_control.FalstartCPU();
			}
			_control.globalnyCzas = 0f;
            if (!turaRekina)
            {
                AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_bobber") as AudioClip);
            }
			
		}
	}

	private void Branie()
	{
		_state = FloatState.branie;
		_control.RozpocznijOdliczanie();
		SetParticles(true, true, true);
		bobberMesh.animation.CrossFade("bobber_take");
	}

	/// <summary>
	/// Waits the full length of the resurface clip, then hides the shark and returns to dryfuj.
	/// _lastState is synced so the state change is not seen as new.
	/// </summary>
	public IEnumerator Wynurz()
	{
		_state = FloatState.wylawiaj;
		bobberMesh.animation.CrossFade("bobber_wyplywa");
		yield return new WaitForSeconds(bobberMesh.animation["bobber_wyplywa"].length);
		StartCoroutine(UkryjRekina());
		_state = FloatState.dryfuj;
		_lastState = _state;
	}

	/// <summary>
	/// The hide animation runs only if the shark was shown; the fin is raised in either case.
	/// </summary>
	private IEnumerator UkryjRekina()
	{
		if (sharkMesh.activeSelf)
		{
			sharkMesh.animation.Play("Shark_hide");
			yield return new WaitForSeconds(sharkMesh.animation["Shark_hide"].length);
			sharkMesh.SetActive(false);
		}
		PokazPletwe();
	}

	private void PokazPletwe()
	{
		AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_sharkFin") as AudioClip);
		// Raises the fin to 2 units above its starting height over one second.
		StartCoroutine(MoveObject(sharkFin.transform, sharkFin.transform.position,
			new Vector3(sharkFin.transform.position.x, sharkDefaultYPosition + 2f, sharkFin.transform.position.z), 1.0f));
	}

	/// <summary>
	/// Delays the lowering of the fin. With czasZanurzenia 10 it waits 5 to 8.5 seconds; the int
	/// Range(3,4) in the else branch always yields 3.
	/// </summary>
	private IEnumerator UkryjPletwe()
	{
		float temp =0f;
		if(czasZanurzenia > 6f)
			temp = UnityEngine.Random.Range(czasZanurzenia - 5f,czasZanurzenia - 1.5f);
		else
			temp = UnityEngine.Random.Range(3,4);
		yield return new WaitForSeconds(temp);
		StartCoroutine(MoveObject(sharkFin.transform, sharkFin.transform.position,
			new Vector3(sharkFin.transform.position.x, sharkDefaultYPosition, sharkFin.transform.position.z), 1.0f));
	}

	/// <summary>
	/// Linear move driven by Time.time. It snaps to the destination at the end so a late frame
	/// cannot leave the object short of the target.
	/// </summary>
	private IEnumerator MoveObject(Transform target, Vector3 source, Vector3 destination,
		float overTime)
	{
		float startTime = Time.time;
		while (Time.time < startTime + overTime)
		{
			target.position = Vector3.Lerp(source, destination, (Time.time - startTime)/overTime);
			yield return null;
		}
		target.position = destination;
	}

	private void ProcessCurrentState()
	{
		// dryfuj and udawaj both just keep the idle animation. branie has the controller count the
		// players' times each frame. wylawiaj does nothing while the resurface coroutine runs.
		switch (_state)
		{
			case FloatState.dryfuj:
				Dryfuj();
				break;
			case FloatState.udawaj:
				Dryfuj();
				break;
			case FloatState.branie:
				_control.OdliczajCzasyGraczy();
				break;
			default:
				break;
		}
	}
}
