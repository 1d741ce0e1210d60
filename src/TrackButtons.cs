/*
 * Controls one attack track in the planning panel, pairing a bomber button and a fighter button
 * for AttackDirection. The take methods move units from the player's supply onto the track and the
 * give-back methods return them, each only in phase 2. After every move, the corner's big counter
 * shows the track total, and UpdateNumbers refreshes both buttons and the planning inventory.
 */
using UnityEngine;

public class TrackButtons : MonoBehaviour {
    
    public PlayerColor AttackDirection;
    public PlanningPanel Planning;
	public int BombersNo;
    public SendBomberButton BomberButton;
    public int FightersNo;
    public SendFighterButton FighterButton;

    public void HideLoses() {
        BomberButton.HideLoses();
        FighterButton.HideLoses();
    }

    public void HideGhosts() {
        BomberButton.HideGhost();
        FighterButton.HideGhost();
    }

    public void SelectBombers() {
        BomberButton.Select();
    }

    public void SelectFighters() {
        FighterButton.Select();
    }

    public void UnselectAll() {
        BomberButton.UnSelect();
        FighterButton.UnSelect();
    }

    public void TakeBombers( int amount ) {
        if ( !AreTrackButtonsActive() ) {
            return;
        }
        TDPlayer playerData = Planning.GetPlayerData();

        float SupplyIs = playerData.BombersNo;

        if ( SupplyIs > 0 ) {
            // The amount is capped at the supply. For example, asking for 5 with 3 in supply moves
            // 3; an empty supply skips everything, selection included.
            float NewPosition = Mathf.Clamp( amount, 0, SupplyIs );

            playerData.MoveBombersOnTrack( NewPosition, AttackDirection );

            // The big counter shows how many bombers now sit on this track, truncated to int.
            Planning.MyGuiCorner.SetBigCounter( TdObject.tdoBomber, ( int ) playerData.GetBombersOnTrack( AttackDirection ) );
           
            UpdateNumbers();

            // Taking units clears every selection in the planning panel and then highlights this
            // track's bomber button.
            Planning.UnselectAll();
            BomberButton.Select();
        }
    }

    public void GivebackBombers( int amount ) {
        if ( !AreTrackButtonsActive() ) {
            return;
        }
        TDPlayer playerData = Planning.GetPlayerData();

        float PositionIs = playerData.GetBombersOnTrack( AttackDirection );

        if ( PositionIs > 0 ) {
            // The amount is capped at the units already on the track, and nothing happens when
            // there are none. Giving back leaves the selection unchanged.
            float NewPosition = Mathf.Clamp( amount, 0, PositionIs );

            playerData.MoveBombersToBase( NewPosition, AttackDirection );

            Planning.MyGuiCorner.SetBigCounter( TdObject.tdoBomber, ( int ) playerData.GetBombersOnTrack( AttackDirection ) );

            UpdateNumbers();
        }
    }

    public void TakeFighters( int amount ) {
        if ( !AreTrackButtonsActive() ) {
            return;
        }
        TDPlayer playerData = Planning.GetPlayerData();

        float SupplyIs = playerData.FightersNo;

        if ( SupplyIs > 0 ) {
            float NewPosition = Mathf.Clamp( amount, 0, SupplyIs );

            playerData.MoveFightersNoTrack(NewPosition, AttackDirection);
            Planning.MyGuiCorner.SetBigCounter( TdObject.tdoFighter, ( int ) playerData.GetFightersOnTrack( AttackDirection ) );

            UpdateNumbers();

            Planning.UnselectAll();
            FighterButton.Select();
        }
    }

    public void GiveBackFighters( int amount ) {
        if ( !AreTrackButtonsActive() ) {
            return;
        }
        TDPlayer playerData = Planning.GetPlayerData();

        float PositionIs = playerData.GetFightersOnTrack( AttackDirection );

        if ( PositionIs > 0 ) {
            float NewPosition = Mathf.Clamp( amount, 0, PositionIs );

            playerData.MoveFightersToBase(NewPosition, AttackDirection);
            Planning.MyGuiCorner.SetBigCounter( TdObject.tdoFighter, ( int ) playerData.GetFightersOnTrack( AttackDirection ) );

            UpdateNumbers();
        }
    }

    private bool AreTrackButtonsActive() {
        return TowerDefense.GetPhase() == 2;
    }

    public void UpdateNumbers()
    {
        TDPlayer playerData = Planning.GetPlayerData();

        int bombers = ( int ) playerData.GetBombersOnTrack( AttackDirection );
        BomberButton.SetCounter( bombers );
        BomberButton.UpdateLevel();

        int fighters = ( int ) playerData.GetFightersOnTrack( AttackDirection );
        FighterButton.SetCounter( fighters );
        FighterButton.UpdateLevel();


        // The inventory refreshes last, after both track buttons have their new counts and levels.
        Planning.UpdateInventory();
    }

}
