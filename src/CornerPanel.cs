/*
 * Routes touches from one player's screen corner to an action chosen by the game phase. In phase
 * 1, buy buttons buy units through the inventory, and the home-base button sells units of
 * whichever buy button was last selected. In phase 2, the home-base button sends units back
 * through the planning panel. After each purchase or sale, the fuel and coin display is refreshed
 * from PlayerData. SetState prepares the planet counters or the inventory for a player definition.
 */
using UnityEngine;

public class CornerPanel : MonoBehaviour {

    public TDPlayer PlayerData;
    public PlayerColor Color;
    public HomeBaseButton HomeBase;
    public BuyUnitButton FighterButton;
    public BuyUnitButton ArtileryButton;
    public BuyUnitButton BomberButton;
    private BuyUnitButton SelectedButton = null;
    public NewPlanet MyPlanet;
    public BaseInventory Inventory;
    public PlanningPanel MyPlanningPanel;
    public GuiCorner Corner;

    #region panel specific
    
    public void ShowSpendindPanel() {
        if ( Inventory != null ) {
            Inventory.Show();
            Inventory.UnselectAll();
        }
    }

    public void HideSpendindPanel() {
        Inventory.Hide();
    }

    #endregion

    #region planning panel specific

    public PlayerColor GetCurrentArmPosition() {
        int currentArm;

        currentArm = MyPlanet.Arms.SelectingArm.CurrentPosition;

        // Only arm positions 0 to 2 map to a ghost; any other position is reported as NoPlayer.
        if (currentArm < 0 || currentArm > 2)
            return PlayerColor.NoPlayer;

        return MyPlanet.Ghosts.Ghosts[currentArm].AttackDirection;        
    }

    public void ShowPlanningPanel() {
        MyPlanningPanel.Show();
    }

    public void HidePlanningPanel() {
        MyPlanningPanel.Hide();
    }

    #endregion

    #region button pressed

    public void OnHomeBaseTouch( int RepeatCount )
    {
        int phase = TowerDefense.GetPhase();

        if (phase == 1)
        {
            // Sells the type of the button chosen by the last OnUnitBuyTouch. If none is selected,
            // nothing is sold, but the display still refreshes.
            if (ReferenceEquals(SelectedButton, BomberButton))
            {
                Inventory.SellUnits(TdObject.tdoBomber, RepeatCount);
            }
            else if (ReferenceEquals(SelectedButton, FighterButton))
            {
                Inventory.SellUnits(TdObject.tdoFighter, RepeatCount);
            }
            else if (ReferenceEquals(SelectedButton, ArtileryButton))
            {
                Inventory.SellUnits(TdObject.tdoArtilery, RepeatCount);
            }

            Corner.SetFuelAndCoins(PlayerData.Fuel, PlayerData.Coins);
        }
        else if (phase == 2)
        {
            // RepeatCount is passed on as the number of units to send back.
            MyPlanningPanel.OnSendBackUnit(RepeatCount);
        }
    }

    /// <summary>
    /// A long touch sells one full package of the selected type. In phase 2 it sends back a single
    /// unit.
    /// </summary>
    public void OnHomeBaseLongTouch()
    {
        int phase = TowerDefense.GetPhase();      

        if ( phase == 1)
        {
            if ( ReferenceEquals( SelectedButton, BomberButton ) )
            {
                Inventory.SellUnits( TdObject.tdoBomber, TowerDefense.GetUnitPackageSize( TdObject.tdoBomber ) );
            }
            else if ( ReferenceEquals( SelectedButton, FighterButton ) )
            {
				Inventory.SellUnits(TdObject.tdoFighter, TowerDefense.GetUnitPackageSize(TdObject.tdoFighter));
            }
            else if ( ReferenceEquals( SelectedButton, ArtileryButton ) )
            {
				Inventory.SellUnits(TdObject.tdoArtilery, TowerDefense.GetUnitPackageSize(TdObject.tdoArtilery));
            }

            Corner.SetFuelAndCoins(PlayerData.Fuel, PlayerData.Coins);
        }
        else if (phase == 2)
        {
            MyPlanningPanel.OnSendBackUnit(1);
        }
    }

    public void OnUnitBuyTouch( BuyUnitButton button, TdObject type, int Count )
    {
        // The button is selected before buying, so later home-base touches sell this unit type.
        SetSelectedButton( button );

        Inventory.BuyUnits( type, Count );

        Corner.SetFuelAndCoins(PlayerData.Fuel, PlayerData.Coins);
    }

	private void SetSelectedButton(BuyUnitButton button) {
		SelectedButton = button;
		// All three buttons are unselected first and then the chosen one is selected, so only it
		// stays highlighted.
		UnselectButtons();
		SelectedButton.Select();
	}

	public void UnselectButtons() {
		FighterButton.Unselect();
		ArtileryButton.Unselect();
		BomberButton.Unselect();
	}

    #endregion

    #region panel setups

    public void SetState( TdPlayerDef playerDef )
    {
        // A planet takes precedence; the inventory is refreshed only when no planet is attached.
        if (MyPlanet != null)
        {
            MyPlanet.InitCountersAndLevels();
        }
        else if (Inventory != null)
        {
            Inventory.UpdateState();
        }
        
        Corner.SetFuelAndCoins( PlayerData.Fuel, PlayerData.Coins );

        if (MyPlanningPanel != null)
        {
            MyPlanningPanel.UpdateTracksFor( playerDef );
        }

        if (MyPlanet != null)
        {
            // Counters are updated after the tracks. This call passes false, while
            // UpdateTrackCounters passes true.
            MyPlanet.UpdateCounters( false );
        }
    }

	public void UpdateTrackCounters() {
		if ( MyPlanet != null )
			MyPlanet.UpdateCounters( true );
	}

	#endregion
    
}
