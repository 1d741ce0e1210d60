/*
 * Moves fighters from supply onto its track: one per tap, and CalcCount of the repeat count per
 * long press.
 */
using UnityEngine;

public class SendFightersButton : CornerButton {

    public TrackButtons Track;

    public override void OnTouch() {
        Track.TakeFighters( 1 );
    }

    protected override void OnLongPress( int RepeatCount ) {
        Track.TakeFighters( CalcCount( RepeatCount ) );
    }    

}
