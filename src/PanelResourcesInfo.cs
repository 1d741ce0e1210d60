/*
 * Shows a player's coin and fuel amounts on two text labels. Assigning Coins or Fuel rewrites the
 * label and, when the value changes while the panel is active, pulses the label from 1.4 times its
 * scale back down over 0.3 s. FuelChanged moves fuel in steps over time and takes the same amount
 * from an optional defender panel.
 */
using UnityEngine;
using System.Collections;

public class PanelResourcesInfo : MonoBehaviour {
	public TextMesh CoinsLabel;
	public TextMesh FuelLabel;
	
	private Vector3 FuelLabelInitScale;
	private Vector3 CoinsLabelInitScale;	
	
	/// <summary>
	/// These start at -1, so the first real assignment counts as a change and pulses the label.
	/// </summary>
	private int _Coins = -1;
	public bool CoinAdditionCounter;
	private int _Fuel = -1;
	public bool FuelAdditionCounter;
	
	
	private int InitFuel;
	private int _FuelFinal = 0;
	private int _CoinFinal = 0;
	public int FuelFinal{
		set{
			_FuelFinal = value;
		}
		get{
			return _FuelFinal;
		}
	}
	
	public int CoinFinal{
		set{
			_CoinFinal = value;
		}
		get{
			return _CoinFinal;
		}
	}
	
	/// <summary>
	/// The initial label scales must be captured here before any setter runs, since every pulse
	/// shrinks back to them.
	/// </summary>
	void Awake() {
		FuelLabelInitScale = FuelLabel.transform.localScale;
		CoinsLabelInitScale = CoinsLabel.transform.localScale;
	}
	
	public int Coins {
		get {
			return _Coins;
		}
		set {
			if (_Coins != value) {
				ShowUp(CoinsLabel.gameObject, 0.3f, CoinsLabelInitScale);
			}
			_Coins = value;
			// With the counter flag set, coins get a plus sign from 0 up, while fuel gets one only
			// above 0.
			if (CoinAdditionCounter && _Coins >= 0) {
				CoinsLabel.text = "+" + _Coins.ToString();
			} else {
				CoinsLabel.text = _Coins.ToString();
			}
		}
	}
	
	public int Fuel {
		get {
			return _Fuel;
		}
		set {
			if (_Fuel != value) {
				ShowUp(FuelLabel.gameObject, 0.3f, FuelLabelInitScale);
			}
			_Fuel = value;
			if (FuelAdditionCounter && _Fuel > 0) {
				FuelLabel.text = "+" + _Fuel.IntToTrimedString();
			} else {
				FuelLabel.text = _Fuel.IntToTrimedString();
			}
		}
	}
	
	public void RefreshFuelAndCoinsFinal(){
		Coins = CoinFinal;
		Fuel = FuelFinal;
	}
	
	public void FuelChanged(int Value, float Duration, PanelResourcesInfo DefenderPanelResources) {
		if (Value == 0)
			return;
		
		if (Duration == 0) {
			Fuel = Fuel + Value;
			if (DefenderPanelResources != null) DefenderPanelResources.Fuel -= Value;
		} else {
			StartCoroutine(ChangingFuel(Fuel, Fuel + Value, Duration, DefenderPanelResources));	
		}
	}
	
	/// <summary>
	/// Ten equal steps use integer division, and a final exact assignment absorbs the remainder:
	/// moving 25 fuel adds 2 per step, reaching +20, then the last line sets the full +25. The
	/// defender's end value is fixed before the first step.
	/// </summary>
	private IEnumerator ChangingFuel(int source, int destination, float duration, PanelResourcesInfo DefenderPanelResources) {
		int ChangeCount = 10;
		int OnePartOfFuel = (destination - source) / ChangeCount;
		
		float OneChangeTime = duration / ChangeCount;
		
		int DefenderDestination = 0;
		if(DefenderPanelResources != null) DefenderDestination = DefenderPanelResources.Fuel - (destination - source);
		
		while ((ChangeCount > 0)) {
			Fuel = Fuel + OnePartOfFuel;
			if (DefenderPanelResources != null) DefenderPanelResources.Fuel -= OnePartOfFuel;
			ChangeCount--;
			yield return new WaitForSeconds(OneChangeTime);
		}
		Fuel = destination;
		if (DefenderPanelResources != null) DefenderPanelResources.Fuel = DefenderDestination;
	}
	
	private void ShowUp(GameObject obj, float overTime, Vector3 destination) {
		Vector3 ifinal = destination;
		
		if(gameObject.activeSelf) {
			StartCoroutine(Rescale(obj.transform, ifinal * 1.4f, ifinal,	overTime));
		}
	}
	
	/// <summary>
	/// A linear scale tween by elapsed fraction; the final assignment lands exactly on the
	/// destination.
	/// </summary>
	private IEnumerator Rescale( Transform target, Vector3 source, Vector3 destination, float overTime) {
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
			target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		target.localScale = destination;
	}
}
