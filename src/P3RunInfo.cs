/*
 * Collects the duel records of one run, one P3OneDuelInfo per batch of hostile strikes.
 * SetStartInfo opens a duel and remembers its left and right elements. SetStartFuel,
 * SignalCritical and Hit then update those elements, so none of them may run before the first
 * SetStartInfo. SumRunInfo merges several runs duel by duel.
 */
using System.Collections.Generic;

public class P3RunInfo
{
    // we need a list, not an array, since we want 'early strike',
    // i.e. 2 consecutive triples miss the other unit, and who ever wins also includes fight back
    List<P3OneDuelInfo> DuelList = new List<P3OneDuelInfo>(4);
    /// <summary>
    /// Elements of the most recently started duel; null until SetStartInfo is first called.
    /// </summary>
    P3OneDuelElementInfo LastLeft, LastRight;

    public P3RunInfo()
    {
    }

    // Consistency check..
    public void ValidateClash()
    {
        foreach (P3OneDuelInfo OneDuel in DuelList)
        {
            OneDuel.Validate();
        }
    }

    public void ClearInfo()
    {
        DuelList.Clear();
    }

    // When we start a new batch of hostile strikes
	public void SetStartInfo(ClashPhase Phase, ClashSubPhase SubPhase, PlayerColor LeftPlayer, PlayerColor RightPlayer, TdObject LeftObjectType, TdObject RightObjectType, int LeftCount, int RightCount, int LeftLevel, int RightLevel)
    {
        P3OneDuelInfo NewDuel = new P3OneDuelInfo(Phase, SubPhase);
        // Each side is given its own type first and its opponent's type second.
        NewDuel.Left.SetStartInfo(LeftObjectType, RightObjectType, LeftPlayer, LeftCount, LeftLevel);
        NewDuel.Right.SetStartInfo(RightObjectType, LeftObjectType, RightPlayer, RightCount, RightLevel);
        LastLeft = NewDuel.Left;
        LastRight = NewDuel.Right;

        DuelList.Add(NewDuel);
    }

    public void SetStartFuel(int LeftInitFuel, int RightInitFuel)
    {
        LastLeft.SetInitFuel(LeftInitFuel);
        LastRight.SetInitFuel(RightInitFuel);
    }

    public void SignalCritical(TdObject ObjectType, bool Left, float CriticalChance)
    {
        A.ssert(((Left && (ObjectType == LastLeft.UnitType)) || ((Left == false) && (ObjectType == LastRight.UnitType))), "incorrect object type signalic Critical chance");

        if (Left)
        {
            LastLeft.SignalCriticalChance(CriticalChance);
        }
        else
        {
            LastRight.SignalCriticalChance(CriticalChance);
        }
    }

    /// <summary>
    /// The side that got hit records Critical and Count, and the other side records generating the
    /// hit with the fuel it earned. The assertions only check that each type belongs to the current
    /// duel, on either side.
    /// </summary>
    public void Hit(TdObject LeftType, TdObject RightType, bool LeftGotHit, int Count, bool Critical, int FuelEarned)
    {
        A.ssert(((LeftType == LastLeft.UnitType) || (LeftType == LastRight.UnitType)), "unexpected type in Duel info");
        A.ssert(((RightType == LastLeft.UnitType) || (RightType == LastRight.UnitType)), "unexpected type in Duel info");

        if (LeftGotHit)
        {
            LastLeft.BeingHit(Critical, Count);
            LastRight.GenerateHit(Critical, FuelEarned);
        }
        else
        {
            LastRight.BeingHit(Critical, Count);
            LastLeft.GenerateHit(Critical, FuelEarned);
        }
    }

    /// <summary>
    /// Returns the list itself, so callers such as RecalcFuelInitState update these duel entries in
    /// place.
    /// </summary>
    public List<P3OneDuelInfo> GetDuelList()
    {
        return DuelList;
    }

    /// <summary>
    /// Returns null when the array is empty or no run has any duel. Otherwise duel k of the result
    /// combines index k of every run through SumDuelInfo, up to the longest list; for example, runs
    /// with 2 and 3 duels plus a null entry yield 3 summed duels.
    /// </summary>
    static public P3RunInfo SumRunInfo(P3RunInfo[] RunInfo, bool SwitchSides)
    {
        P3RunInfo ReturnValue = new P3RunInfo();
        int i, DuelNum = 0;
        int DuelMax = 0;
        int RunInfoLen = RunInfo.Length;
        if (RunInfoLen == 0)
        {
            return null;
        }

        for (i = 0; i < RunInfo.Length; ++i)
        {
            if ((RunInfo[i] != null) &&
                (RunInfo[i].GetDuelList().Count > DuelMax))
            {
                DuelMax = RunInfo[i].GetDuelList().Count;
            }
        }

        if (DuelMax == 0)
        {
            return null;
        }

        for (DuelNum = 0; DuelNum < DuelMax; ++DuelNum)
        {
            ReturnValue.DuelList.Add(P3OneDuelInfo.SumDuelInfo(RunInfo, DuelNum, SwitchSides));
        }

        return ReturnValue;
    }
}
