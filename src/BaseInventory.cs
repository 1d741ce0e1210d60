/*
 * Lets the player buy and sell three unit kinds (artillery, bombers, fighters) for the fuel held
 * in Planet.Panel.PlayerData, and keeps the buy buttons, the corner counters and the upgrade panel
 * levels in step with it. Buying and selling both do nothing while the static LockBuySell is set.
 * Otherwise they clamp the request to what fuel, caps and floors allow, change PlayerData, then
 * call UpdateState. The per-type caps and floors are static, so every instance shares them, and
 * Awake resets them. After each change, a debug info refresh waits until more than a second passes
 * with no further change.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BaseInventory: MonoBehaviour
{
	public NewPlanet 	Planet;
	
	public BuyUnitButton ArtileryButton;
	public BuyUnitButton BombersButton;
	public BuyUnitButton FightersButton;
	
	public TextMesh FactoryLevel;
	
	public void  Awake ()
	{
		// These fields are static, so every instance's Awake overwrites caps, floors and the lock,
		// including values other code set before it.
		TemporaryMaxFighterCount = TdGameParamDef.MaxUnitCount;
		TemporaryMaxBomberCount = TdGameParamDef.MaxUnitCount;
		TemporaryMaxArtileryCount = TdGameParamDef.MaxUnitCount;
		
		TemporaryMinFighterCount = 0.0f;
		TemporaryMinBomberCount = 0.0f;
		TemporaryMinArtileryCount = 0.0f;
		
		LockBuySell = false;
	}
	
	#region Visibility part
	
	public void  Show ()
	{
		gameObject.SetActive (true);
	}
	
	public void  Hide ()
	{
		gameObject.SetActive (false);
	}
	
	public void  SelectArtilery ()
	{
		ArtileryButton.Select();
	}
	
	public void  UnselectArtilery ()
	{
		ArtileryButton.Unselect();
		// Unselecting a single button also clears its loss display; UnselectAll leaves losses as
		// they are.
		ArtileryButton.SetLoses(0);
	}
	
	public void  SelectBombers ()
	{
		BombersButton.Select();
	}
	
	public void  UnselectBombers ()
	{
		BombersButton.Unselect();
		BombersButton.SetLoses(0);
	}
	
	public void  SelectFighters()
	{
		FightersButton.Select();
	}
	
	public void  UnselectFighters()
	{
		FightersButton.Unselect();
		FightersButton.SetLoses(0);
	}
	
	public void  UnselectAll()
	{
		ArtileryButton.Unselect();
		BombersButton.Unselect();
		FightersButton.Unselect();
	}
	
	#endregion
	
	#region Buy part
	
	public static bool LockBuySell = false;

    /// <summary>
    /// Caps are read through GetMaxUnitCountByUnitType when buying; the floors below are read
    /// through GetMinUnitCountByUnitType when selling.
    /// </summary>
    public static int  TemporaryMaxFighterCount = TdGameParamDef.MaxUnitCount;
    public static int  TemporaryMaxBomberCount = TdGameParamDef.MaxUnitCount;
    public static int  TemporaryMaxArtileryCount = TdGameParamDef.MaxUnitCount;
    
    public static float TemporaryMinFighterCount = 0.0f;
    public static float TemporaryMinBomberCount = 0.0f;
    public static float TemporaryMinArtileryCount = 0.0f;

	public void  BuyUnits ( TdObject type , int amountDesired )
	{
		if (LockBuySell)
			return;
		
		float canBuy = HowManyUnitsCanBuy(type);
		
		// When canBuy is zero or negative, Mathf.Clamp yields zero or less for any request, so
		// nothing is bought.
		float willBuy = Mathf.Clamp(amountDesired, 0.0f, canBuy);
		
		if (willBuy > 0.0f)
		{
			// The returned count feeds the corner counter after the buttons are refreshed.
			int newUnitCount = Planet.Panel.PlayerData.BuyUnits(type, willBuy);
			
			UpdateState();
			
			Planet.Corner.SetBigCounter(type, newUnitCount);
			
			AudioManager.PlayClip(Resources.Load("Spending/test1") as AudioClip);
		}
	}
	
	public float HowManyUnitsCanBuy ( TdObject type )
	{
		int level = Planet.Panel.PlayerData.GetUnitLevel(type);

		int oldUnitCount = Planet.Panel.PlayerData.GetUnitCount(type);

		float unitPrice = TowerDefense.GetUnitPriceOfType(type, level);
		
		// Fuel divided by unit price is truncated, e.g. fuel 250 at price 60 gives 4.
		int allHeCanBuy = (int)(Planet.Panel.PlayerData.Fuel / unitPrice);
		
		// With a cap of 10 and 8 owned, 4 is cut to 2. If more than the cap is already owned, the
		// result is negative.
		if (allHeCanBuy + oldUnitCount > GetMaxUnitCountByUnitType(type))
			allHeCanBuy = GetMaxUnitCountByUnitType(type) - oldUnitCount;

		return allHeCanBuy;
	}
	
    /// <summary>
    /// Any type other than the three unit kinds gets a cap of 0.
    /// </summary>
    public int GetMaxUnitCountByUnitType(TdObject type)
    {
        switch (type)
        {
            case TdObject.tdoArtilery:
                return TemporaryMaxArtileryCount;
            case TdObject.tdoBomber:
                return TemporaryMaxBomberCount;
            case TdObject.tdoFighter:
                return TemporaryMaxFighterCount;
        }
        return 0;
    }


    public float GetMinUnitCountByUnitType( TdObject type )
    {
        switch ( type )
        {
            case TdObject.tdoArtilery:
                return TemporaryMinArtileryCount;
            case TdObject.tdoBomber:
                return TemporaryMinBomberCount;
            case TdObject.tdoFighter:
                return TemporaryMinFighterCount;
        }
        return 0;
    }
	#endregion
	
	#region Sell part
	
    public void  SellUnits ( TdObject type , float amountDesired )
	{
		if (LockBuySell)
			return;
		
		float canSell = HowManyUnitsCanSell(type);

        // The floor keeps a minimum stock. For example, 10 owned, 8 sellable and a floor of 4
        // leave 2, which is below 4, so canSell becomes 6.
        if (Planet.Panel.PlayerData.GetUnitCount(type) - canSell < GetMinUnitCountByUnitType(type))
        {
            canSell = Planet.Panel.PlayerData.GetUnitCount(type) - GetMinUnitCountByUnitType(type);
        }
		
		float willSell = Mathf.Clamp(amountDesired , 0.0f , canSell);
		
		if(willSell > 0.0f)
		{
			int level = Planet.Panel.PlayerData.GetUnitLevel(type);
			
			// The refund is the full price at the current level times a float amount, so
			// fractional sales are refunded in proportion.
			float sellPrice = TowerDefense.GetUnitPriceOfType(type, level ) * willSell;
			
			Planet.Panel.PlayerData.Fuel += sellPrice;
			
			// This lowers the stored count and updates the corner counter; the buttons are
			// refreshed by UpdateState afterwards.
			SubstructSoldUnits(type, willSell);
			
			UpdateState();
		
			AudioManager.PlayClip(Resources.Load("Spending/test2") as AudioClip);
		}
	}
	
	private float HowManyUnitsCanSell( TdObject type  )
	{
		switch (type)
		{
		    case TdObject.tdoArtilery: 
		        return Planet.Panel.PlayerData.HowManyArtileryCanSell();
		    case TdObject.tdoBomber:
		        return Planet.Panel.PlayerData.HowManyBombersCanSell();
		    case TdObject.tdoFighter:
		        return Planet.Panel.PlayerData.HowManyFightersCanSell();
		}	
		return 0.0f;
	}
	
	private void SubstructSoldUnits ( TdObject type, float amount  )
	{
		int newUnitCount = 0;
		
		switch(type)
		{
			case TdObject.tdoArtilery:
				Planet.Panel.PlayerData.ArtileryNo -= amount;
				// Counts are stored as floats; the cast truncates them for display.
				newUnitCount = (int)Planet.Panel.PlayerData.ArtileryNo;
				break;
				
			case TdObject.tdoBomber:
				Planet.Panel.PlayerData.BombersNo -= amount;
				newUnitCount = (int)Planet.Panel.PlayerData.BombersNo;
				break;
			
			case TdObject.tdoFighter:
				Planet.Panel.PlayerData.FightersNo -= amount;
				newUnitCount = (int)Planet.Panel.PlayerData.FightersNo;
				break;
		}
		
		Planet.Corner.SetBigCounter( type, newUnitCount);
	}
	
	#endregion
	
	public void UpdateState()
	{
		ArtileryButton.SetCounter((int)Planet.Panel.PlayerData.ArtileryNo);
		
		BombersButton.SetCounter ((int)Planet.Panel.PlayerData.BombersNo);
		
		FightersButton.SetCounter((int)Planet.Panel.PlayerData.FightersNo);
		
		UpdateLevel();
		
		MarkDirty();
	}
	
	/// <summary>
	/// This flag and LastUpdate debounce the debug info refresh: each MarkDirty pushes the deadline
	/// back.
	/// </summary>
	private bool DirtyDbgInfo = false;
	
	private float LastUpdate;
	
	private void MarkDirty()
	{
		DirtyDbgInfo = true;
		LastUpdate = Time.time;
	}
	
	private void Update()
	{
		// Changes at t=3.0 and t=3.5 cause one refresh on the first frame after t=4.5.
		if (DirtyDbgInfo && Time.time - LastUpdate > 1.0f)
		{
			DirtyDbgInfo = false;
			TowerDefense.ShowDbgInfo(null);
		}
	}
	
	/// <summary>
	/// Each unit level goes to its buy button and to the upgrade panel. The factory level goes only
	/// to the upgrade panel.
	/// </summary>
	private void UpdateLevel()
	{
		int level = 0;
		
		level = Planet.Panel.PlayerData.GetUnitLevel(TdObject.tdoArtilery);
		ArtileryButton.SetLevel(level);
		
		Planet.Corner.UpgradePanel.Buttons.SetLevelFor(level, TdObject.tdoArtilery);
		
		level = Planet.Panel.PlayerData.GetUnitLevel(TdObject.tdoBomber);
		BombersButton.SetLevel(level);
		
		Planet.Corner.UpgradePanel.Buttons.SetLevelFor(level, TdObject.tdoBomber);
		
		level = Planet.Panel.PlayerData.GetUnitLevel(TdObject.tdoFighter);
		FightersButton.SetLevel(level)
		;
		Planet.Corner.UpgradePanel.Buttons.SetLevelFor(level, TdObject.tdoFighter);
		
		level = Planet.Panel.PlayerData.GetUnitLevel(TdObject.tdoFactory);
		Planet.Corner.UpgradePanel.Buttons.SetLevelFor(level, TdObject.tdoFactory);
	}
	
	/// <summary>
	/// Only the local buttons are updated here, not the upgrade panel, and types other than the
	/// three unit kinds are ignored.
	/// </summary>
	public void SetLevelFor ( TdObject type, int level )
	{
		switch (type)
		{
			case TdObject.tdoArtilery:
				ArtileryButton.SetLevel(level);
				break;
			case TdObject.tdoBomber:
				BombersButton.SetLevel(level);
				break;
			case TdObject.tdoFighter:
				FightersButton.SetLevel(level);
				break;
		}
	}
}
