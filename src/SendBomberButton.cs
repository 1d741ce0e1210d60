/*
 * Bomber form of SendButton. It supplies the bomber model for a colour and sends bombers to its
 * track through the planning panel only when the owning corner is human-controlled. Its counter
 * shows the player's bomber level.
 */
using UnityEngine;

public class SendBomberButton : SendButton {

    protected override GameObject GetModel( PlayerColor color ) {
        return TDPrefabManager.GetInstanceOfBomberModel( color );
    }

    public override void OnTouch() {
        if ( TowerDefense.IsHumanPlayer( Panel.Panel.Color ) )
            Panel.OnSendBomber( Track, 1 );
    }

    /// <summary>
    /// A long press passes RepeatCount straight through as the number to send.
    /// </summary>
    protected override void OnLongPress( int RepeatCount ) {
        if ( TowerDefense.IsHumanPlayer( Panel.Panel.Color ) )
            Panel.OnSendBomber( Track, RepeatCount );
    }

    public override void UpdateLevel() {
        int level = Panel.Panel.PlayerData.GetUnitLevel( TdObject.tdoBomber );

        Counter.setLevel( level );
    }

}
