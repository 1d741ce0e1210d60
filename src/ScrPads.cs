/*
 * Registers the pad screen as the shared LorraTix.scrPads and applies settings to every player's
 * pad item. EnablePlayerPads switches pad input on or off. ResetItem shows or hides the item count
 * label and the item picture for all players, based on the current map config.
 */
using UnityEngine;

public class ScrPads : LorraTix {
    public ScrPadsItem[] player;
    public Texture2D[] padsScoreL = new Texture2D[4];
    public Texture2D[] padsScoreR = new Texture2D[4];

    public ScrPads() {

    }

    public override void Awake() {
        // Registered before base.Awake so pads reaching LorraTix.scrPads see this instance.
        LorraTix.scrPads = this;
        base.Awake();
    }

    public void EnablePlayerPads( bool state ) {
        // ScrPadsItem.SetColliders still keeps a computer player's buttons disabled when state is
        // true.
        for ( int i = 0; i < LorraTix.scrPads.player.Length; i++ ) {
            player[i].SetColliders( state );
        }
    }

    public void ResetItem() {
        // Any startItems value above zero shows the item label; zero or less hides it.
        if( LorraTix.gameManager.mapConfig.startItems > 0 ) {
            for( int i = 0; i < LorraTix.scrPads.player.Length; i++ ) {
                player[i].SetItemLabel( true );
            }
        } else {
            for( int i = 0; i < LorraTix.scrPads.player.Length; i++ ) {
                player[i].SetItemLabel( false );
            }
        }
        if( LorraTix.gameManager.mapConfig.useItemsTex ) {
            for( int i = 0; i < LorraTix.scrPads.player.Length; i++ ) {
                player[i].SetItemTex( true );
            }
        } else {
            for( int i = 0; i < LorraTix.scrPads.player.Length; i++ ) {
                player[i].SetItemTex( false );
            }
        }
	}
}
