/*
 * Fighter form of SendButton. It supplies the fighter model for a colour and sends fighters to its
 * track through the planning panel only when the owning corner is human-controlled. Its counter
 * shows the player's fighter level.
 */
using UnityEngine;

public class SendFighterButton : SendButton {

    protected override GameObject GetModel( PlayerColor color ) {
        return TDPrefabManager.GetInstanceOfFighterModel( color );
    }

    public override void OnTouch() {
        if ( TowerDefense.IsHumanPlayer( Panel.Panel.Color ) )
            Panel.OnSendFighter( Track, 1 );
    }

    protected override void OnLongPress( int RepeatCount ) {
        if ( TowerDefense.IsHumanPlayer( Panel.Panel.Color ) )
            Panel.OnSendFighter( Track, RepeatCount );
    }

    public override void UpdateLevel() {
        int level = Panel.Panel.PlayerData.GetUnitLevel( TdObject.tdoFighter );

        Counter.setLevel( level );
    }
}
