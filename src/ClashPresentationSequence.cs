/*
 * Builds a singly linked chain of duel presentations from a clash's duel list. Only the duels that
 * match the requested phase and subphase are kept, in list order. Each node holds the left and
 * right unit info of one duel and a unique id, and a node is flagged as a continuation if it is
 * not the first in the chain. The chain can then be searched from any node for the starting count
 * of a unit type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClashPresentationSequence
{
    public P3OneDuelElementInfo Left;
    public P3OneDuelElementInfo Right;

    public ClashPresentationSequence NextPresentation; // null if this is last one
    public bool Continuation;

    public int SeqId;

    /// <summary>
    /// A static counter shared by all sequences, so ids keep rising across every list created.
    /// </summary>
    static int SeqIdSource = 0;
    static private ClashPresentationSequence CreateOnePos(P3OneDuelInfo DuelInfo)
    {
        ClashPresentationSequence NewSeq = new ClashPresentationSequence();
        NewSeq.Left  = DuelInfo.Left;
        NewSeq.Right = DuelInfo.Right;
        NewSeq.NextPresentation = null;
        NewSeq.Continuation = false;
        NewSeq.SeqId = SeqIdSource++;

        return NewSeq;
    }

    /// <summary>
    /// Returns the head of the chain, or null when no duel matches the phase and subphase.
    /// </summary>
    static public ClashPresentationSequence CreateList(P3RunInfo ClashInfo, ClashPhase Phase, ClashSubPhase SubPhase)
    {
        List<P3OneDuelInfo> DuelList = ClashInfo.GetDuelList();
        ClashPresentationSequence Head = null;
        ClashPresentationSequence Last = null;

        for (int i = 0; i < DuelList.Count; ++i)
        {
            if (DuelList[i].Phase == Phase && DuelList[i].SubPhase == SubPhase)
            {
                ClashPresentationSequence NewSeq = CreateOnePos(DuelList[i]);
                NewSeq.Continuation = Head != null;
                
                if (Last != null)
                {
                    if (Last.Left.UnitType == NewSeq.Left.UnitType)
                    {
                        // Checks consistency only when consecutive duels have the same left unit
                        // type. For example, if fighters end one duel at 5, the next fighters duel
                        // must start at 5.
                        A.ssert(Last.Left.EndCount == NewSeq.Left.StartCount, "subsequent duels - inconsistent unit count");
                    }
		            
                    Last.NextPresentation = NewSeq;
                    Last = NewSeq;
                }
                else
                {
                    Head = NewSeq;
                    Last = NewSeq;
                }
            }
        }

        return Head;
    }

    /// <summary>
    /// Walks forward from this node and returns the StartCount of the first node whose chosen side
    /// has the given type. It returns 0 if no node has that type.
    /// </summary>
    public int GetInitialCount(bool LeftGroup, TdObject UnitType)
    {
        ClashPresentationSequence Current;
        for (Current = this; Current != null; Current = Current.NextPresentation)
        {
            if (LeftGroup)
            {
                if (Current.Left.UnitType == UnitType)
                    return Current.Left.StartCount;
            }
            else
            {
                if (Current.Right.UnitType == UnitType)
                    return Current.Right.StartCount;
            }
        }
        
        return 0;
    }
}
