/*
 * Corner button for one unit type on a planet: a tap or long press hands an amount to
 * BuyOrBackHomeUnits, which subclasses override, and the label and counter setters update its
 * display.
 */
using UnityEngine;

public abstract class BuyUnitButton : CornerButton
{
	public TdObject Type;
	
	public NewPlanet Planet;

	public TextMesh Loses;

	public TDcounterClass Counter;

	private TDcounterClass[] counters;

	public virtual void Select(){}
	
	public virtual void Unselect(){}

	public void SetLevel(int level)
	{
		Counter.setLevel(level);
	}

	public void Awake()
	{
		counters = Planet.GetComponentsInChildren <TDcounterClass>();
	}

	public void SetLoses(int amount)
	{
		// A zero amount hides the loses label entirely instead of showing "0".
		if (amount == 0)
		{
			Loses.gameObject.SetActive(false);
		}
		else
		{
			Loses.gameObject.SetActive(true);
			Loses.text = amount.ToString();
		}
	}

	public void SetCounter(int counter)
	{
		Counter.setCounterValue(counter);
	}

	public override void OnTouch()
	{
		// Input is ignored while the corner's upgrade panel is visible.
		if (!Planet.Corner.UpgradePanel.Visible)
		{
			BuyOrBackHomeUnits(1);
		}
	}

	protected override void OnLongPress(int RepeatCount)
	{
		if (!Planet.Corner.UpgradePanel.Visible)
		{
			BuyOrBackHomeUnits(RepeatCount);
			Planet.Corner.BiggerCounter.Lock = true;
		}
	}

	protected virtual void BuyOrBackHomeUnits(int amount){}	
}
