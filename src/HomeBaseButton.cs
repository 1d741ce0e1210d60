/*
 * Forwards taps and long presses on a home-base button to its CornerPanel, only for a
 * human-controlled corner; a tap counts as one repeat.
 */
using UnityEngine;

public class HomeBaseButton : CornerButton {

    public CornerPanel Corner;

    public override void OnTouch()
    {
        if ( TowerDefense.IsHumanPlayer( Corner.Color ) )
            Corner.OnHomeBaseTouch( 1 );
    }

    protected override void OnLongPress( int RepeatCount )
    {
        if ( TowerDefense.IsHumanPlayer( Corner.Color ) )
            Corner.OnHomeBaseTouch( RepeatCount );
    }


}
