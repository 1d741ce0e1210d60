/*
 * Holds the settings of one animation: its type, object type, player color track, ghost flag and
 * unit count, set by the constructor.
 */
using UnityEngine;

public class AnimationDef
{
	public AnimationType Type;
	public TdObject AirplaneType;
	public PlayerColor Track;
	public bool ShowGhost;
	public int UnitCount;
	
	public AnimationDef(AnimationType type, TdObject objectType, PlayerColor track, bool showGhost, int unitCount)
	{
		Type = type;
		AirplaneType = objectType;
		Track = track;
		ShowGhost = showGhost;
		UnitCount = unitCount;
	}
}
