/*
 * Queues airplane panel animations for each player track and airplane type, and hands them out in
 * the order they were added. RegisterUnitsChange appends a MovePanel step and then a base step;
 * the base step's direction comes from comparing the new count with the latest known count.
 * GetAnimationToPerform removes the front entry, and for base steps it records that entry's count
 * as the last animated one.
 */
using System.Collections.Generic;

public class AirplaneAnimationProcessor
{
	private List<AnimationDef> AnimationList = new List<AnimationDef>(10);
	/// <summary>
	/// Last unit count actually played per track and type, indexed by (int)PlayerColor and
	/// (int)TdObject, so both values must lie in 0 to 3.
	/// </summary>
	private int[,] LastAnimatedCount = new int[4, 4];

    public AirplaneAnimationProcessor()
	{
		ClearLastState();
	}
	private void ClearLastState()
	{
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				LastAnimatedCount[i, j] = 0;
	}
	public void Clear()
	{
		AnimationList.Clear();
		ClearLastState();
	}
	private int FindLastChange(PlayerColor Track, TdObject ObjectType)
	{
		// The newest queued base step for this pair wins, because it is what the panel will show
		// once the queue drains; the last played count is used only when none is queued.
		for (int i = AnimationList.Count - 1; i >= 0; i--)
			if (AnimationList[i].Track == Track && AnimationList[i].AirplaneType == ObjectType)
				if (AnimationList[i].Type == AnimationType.FromBase || AnimationList[i].Type == AnimationType.ToBase)
					return AnimationList[i].UnitCount;

		return LastAnimatedCount[(int)Track, (int)ObjectType];
	}
	public void RegisterUnitsChange(PlayerColor Track, TdObject ObjectType, int Count)
	{
		int LastChange = FindLastChange(Track, ObjectType);
		AnimationList.Add(new AnimationDef(AnimationType.MovePanel, ObjectType, Track, false, 0));
		// Example: with a last count of 5, Count 8 gives ToBase, while Count 5, 3 or 0 gives
		// FromBase; Count 0 also sets the flag.
		AnimationList.Add(new AnimationDef(Count > LastChange ? AnimationType.ToBase : AnimationType.FromBase, ObjectType, Track, Count == 0, Count));
	}
	public AnimationDef GetAnimationToPerform()
	{
        if (AnimationList.Count > 0)
        {
		    AnimationDef NextAnimation = AnimationList[0];
		    if (NextAnimation.Type == AnimationType.FromBase || NextAnimation.Type == AnimationType.ToBase)
			    LastAnimatedCount[(int)NextAnimation.Track, (int)NextAnimation.AirplaneType] = NextAnimation.UnitCount;
		    AnimationList.RemoveAt(0);
		    return NextAnimation;
        } else
        {
            return null;
        }
	}
}
