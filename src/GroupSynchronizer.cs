/*
 * Keeps a state per participant and folds a group's states into one: any Busy member makes the
 * group Busy, and EndWaiting sets members that are in a given wait state back to Busy.
 */
using System.Collections.Generic;
public class Synchronizer
{
	public Synch state;
	private PlayerColor DiagColor;
	
	public Synchronizer()
	{
	}
	public void SetColor(PlayerColor Color) {DiagColor = Color;}
	public bool Is(Synch s) {return state == s;}
	public void Signal(Synch newState) {state = newState;}
}

public class GroupSynchronizer
{
	private List<Synchronizer> Elems = new List<Synchronizer>(4);
	
	public GroupSynchronizer()
	{
	}
	public void AddSynchronizer(Synchronizer Syn) {Elems.Add(Syn);}
	
	/// <summary>
	/// Otherwise the lowest non-Idle state that sorts below Busy in enum order wins, else Idle; an
	/// empty group gives Idle.
	/// </summary>
	public Synch GetState()
	{
		Synch Cs = Synch.Busy;
		foreach (Synchronizer s in Elems) {
			if (s.Is(Synch.Busy)) return Synch.Busy;
			if (!s.Is(Synch.Idle) && s.state < Cs) Cs = s.state;
		}
		return Cs == Synch.Busy ? Synch.Idle : Cs;
	}
	
	public void EndWaiting(Synch WaitType)
	{
		foreach (Synchronizer s in Elems) {
			if (s.Is(WaitType)) s.Signal(Synch.Busy);
		}
	}
}
