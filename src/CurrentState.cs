using System;

/// <summary>
/// One stage of the well's speed in EscapeTheWell. The speed eases up towards endState; the band
/// of speedState holding the current speed gives the easing rate (time).
/// </summary>
[Serializable]
public class CurrentState
{
    public float endState;
    public SpeedState[] speedState;
}

/// <summary>
/// A speed band from startSpeed (inclusive) to endSpeed (exclusive) with its easing rate.
/// </summary>
[Serializable]
public class SpeedState
{
    public float startSpeed;
    public float endSpeed;
    public float time;
}
