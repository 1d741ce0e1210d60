/*
 * Moves bombers from supply onto its track. A tap takes one, and a long press takes the amount
 * CalcCount gives for the repeat count. Each logs at priority LEVEL_2.
 */
using UnityEngine;

public class SendBobmersButton : CornerButton {

    public TrackButtons Track;
    

    public override void OnTouch() {
        Track.TakeBombers( 1 );
        DebugLayer.SendLog( "On touch", DebugLayer.MessagePriority.LEVEL_2 );
    }
    protected override void OnLongPress( int RepeatCount ) {
        Track.TakeBombers( CalcCount( RepeatCount ) );
        DebugLayer.SendLog( "On long press", DebugLayer.MessagePriority.LEVEL_2 );
    }
}
