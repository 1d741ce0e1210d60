/*
 * Holds the participants of one clash at a base: the defending group, the attacking groups, the
 * base's coins and fuel, and a log of TdClashInfo entries. CanPerformClash decides from current
 * unit counts whether a phase and sub-phase can run. InitClash clears the log and last-clash data
 * and, only when the phase changes, resets ClashDivide with the defender, so ClashDivide must be
 * assigned before the first such call. The remaining methods build text reports, pack counts and
 * levels into a P3DuelStateInfo, or copy the groups.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class TdClashParticip
{
  /// <summary>
  /// Passed as the first argument of Exists to choose attackers (true) or the defender (false).
  /// </summary>
  const bool AttackUnits = true;
  const bool DefendUnits = false;
  public int BaseCoins;
  public float BaseFuel;
  public Group Defender = new Group();
  public List<Group> Attackers = new List<Group>(3);
  public List<TdClashInfo> ClashInfo = new List<TdClashInfo>(3);
  public TdClashInfo ActiveInfo;
    
  private ClashPhase ActPhase = ClashPhase.NoClash;
  public bool PerformCritical = true;
  public DivideManager ClashDivide;
  public TdClashParticip()
  {
  }
  public string ClashBombingDesc(P3BombingDesc[] BombingDesc)
  {
    string sb = string.Empty;        
    int fuelTotal = 0;
    foreach (Group att in Attackers)
    {
      // Every attacker's fuel is truncated to int and summed, then added to BaseFuel for each
      // bombing description.
      fuelTotal += (int)att.Fuel(false, true);
    }
    foreach (Group att in Attackers)
    {
      // Groups without bombers get no new BombingDesc, so their slot in the caller's array,
      // indexed by owner color, stays as it was.
      if (att.Objects[(int)TdObject.tdoBomber].Count == 0) continue;
      BombingDesc[(int)att.Owner] = new P3BombingDesc();
      sb += att.ClashGroupBombingDesc(true, BombingDesc[(int)att.Owner], (int)BaseFuel + fuelTotal);
    }
    return sb;
  }
  public string ClashSummary()
  {
    string res;
    string write;

    res = Defender.Summary();
    foreach (Group att in Attackers)
    {
      // Attackers whose reason is Unknown are left out of the summary.
      if (att.Reason == ClashReason.Unknown) continue;
      write = att.Summary();
      res += write;
    }
    return res;
  }
  public string ClashDesc()
  {
    int i;
    string write;
    string bld = String.Empty;
    for (i = 0; i < ClashInfo.Count; i++)
    {
      // Separator goes only between entries, with none at the end.
      if (i > 0) bld += "\r\n";
      write = ClashInfo[i].ClashInfo();
      bld += write;
    }
    return bld;
  }
  public bool Empty()
  {
    // Only attacking bombers and fighters count; defenders and attacking artillery are ignored.
    return AttackerCount(TdObject.tdoBomber) == 0 && AttackerCount(TdObject.tdoFighter) == 0;
  }
  private bool Exists(bool AttackUnits, TdObject ObjectType)
  {
    if (AttackUnits)
    {
      foreach (Group att in Attackers)
      {
        if (att.Objects[(int)ObjectType].Count > 0) return true;
      }
      return false;
    }
    else
    {
      return Defender.Objects[(int)ObjectType].Count > 0;
    }
  }
  public bool CanPerformClash(ClashPhase Phase, ClashSubPhase SubPhase)
  {
    switch (Phase)
    {
      // Far clashes need defending fighters, while Mid and Near also accept defending artillery.
      case ClashPhase.Far:
        switch (SubPhase)
        {
          case ClashSubPhase.Fighters:  return Exists(DefendUnits, TdObject.tdoFighter) && Exists(AttackUnits, TdObject.tdoFighter);
          case ClashSubPhase.Bombers:   return Exists(DefendUnits, TdObject.tdoFighter) && Exists(AttackUnits, TdObject.tdoBomber);
        }
        break;
      case ClashPhase.Mid:
        switch (SubPhase)
        {
          case ClashSubPhase.Fighters:  return (Exists(DefendUnits, TdObject.tdoFighter) || Exists(DefendUnits, TdObject.tdoArtilery)) && Exists(AttackUnits, TdObject.tdoFighter);
          case ClashSubPhase.Bombers:   return (Exists(DefendUnits, TdObject.tdoFighter) || Exists(DefendUnits, TdObject.tdoArtilery)) && Exists(AttackUnits, TdObject.tdoBomber);
        }
        break;
      case ClashPhase.Near:
        switch (SubPhase)
        {
          case ClashSubPhase.Fighters:  return (Exists(DefendUnits, TdObject.tdoFighter) || Exists(DefendUnits, TdObject.tdoArtilery)) && Exists(AttackUnits, TdObject.tdoFighter);
          // Since && binds tighter than ||, this is true whenever any attacker has bombers.
          case ClashSubPhase.Bombers:   return 
              Exists(AttackUnits, TdObject.tdoBomber) || 
              (Exists(DefendUnits, TdObject.tdoFighter) || Exists(DefendUnits, TdObject.tdoArtilery)) && 
              Exists(AttackUnits, TdObject.tdoBomber);
        }
        break;
      case ClashPhase.Bombing:
        return  Exists(AttackUnits, TdObject.tdoBomber);
    }
    // Phases not listed, and sub-phases other than the two handled, reach this assert and return
    // false.
    A.ssert(false, "Incorrect clash phase");
    return false; // should not reach this
  }
  public Group AttackerInfo(PlayerColor ForPlayer)
  {
    // Returns null when no attacking group belongs to that color.
    return Attackers.Find(g => g.Owner == ForPlayer);
  }
  public int AttackerCount(TdObject ObjType) 
  {
    int res = 0;
    foreach (Group gr in Attackers)
      res += gr.Objects[(int)ObjType].Count;
    return res;
  }

  public TdClashParticip CopyFrom(TdClashParticip obj)
  {
    // Copies the groups, coins and fuel only; ClashInfo, ActiveInfo, ActPhase, PerformCritical and
    // ClashDivide keep this object's values.
    Defender = new Group().CopyFrom(obj.Defender, null, true);
    Attackers.Clear();
    BaseCoins = obj.BaseCoins;
    BaseFuel = obj.BaseFuel;
    foreach (Group gr in obj.Attackers)
      Attackers.Add(new Group().CopyFrom(gr, null, true));
    return this;
  }

  public MonoGroup GetAttackerMonoGroup(PlayerColor Attacker, TdObject UnitType)
  {
    foreach (Group gr in Attackers)
    {
      if (gr.Owner == Attacker)
      {
        return gr.Objects[(int)UnitType];
      }
    }
    return null;
  }
  public P3DuelStateInfo GetClashState()
  {
    P3DuelStateInfo res = new P3DuelStateInfo();

    // The defender entry gets the false flag and BaseCoins, while each attacker gets true and zero
    // coins.
    res.InitDuelInfo(Defender.Owner, false, BaseCoins, 0,
    Defender.Objects[(int)TdObject.tdoFighter].Count,
    Defender.Objects[(int)TdObject.tdoBomber].Count,
    Defender.Objects[(int)TdObject.tdoArtilery].Count,
    Defender.Objects[(int)TdObject.tdoFighter].Level,
    Defender.Objects[(int)TdObject.tdoBomber].Level,
    Defender.Objects[(int)TdObject.tdoArtilery].Level);
    foreach (Group att in Attackers)
    {
      res.InitDuelInfo(att.Owner, true, 0, 0,
        att.Objects[(int)TdObject.tdoFighter].Count,
        att.Objects[(int)TdObject.tdoBomber].Count,
        att.Objects[(int)TdObject.tdoArtilery].Count,
        att.Objects[(int)TdObject.tdoFighter].Level,       
        att.Objects[(int)TdObject.tdoBomber].Level,
        att.Objects[(int)TdObject.tdoArtilery].Level);
    }
        return res;
  }
  public void ClearLastClashInfo()
  {
    Defender.ClearLastClashInfo();
    foreach (Group gr in Attackers) gr.ClearLastClashInfo();
  }
  private void InitClashPhase(ClashPhase Phase)
  {
    ActPhase = Phase;
    ClashDivide.InitInfo(Defender, Phase);
  }
  public void InitClash(ClashPhase Phase)
  {
    ClashInfo.Clear();
    ClearLastClashInfo();

    // Repeating the same phase keeps the current split; a new phase recreates it through
    // DivideManager.InitInfo.
    if (ActPhase != Phase) InitClashPhase(Phase);
  }
  public string Diag_CriticalInfo()
  {
    string res = Defender.Diag_CriticalInfo(true);
    foreach (Group gr in Attackers) res += " " + gr.Diag_CriticalInfo(true);
    return res;
  }
}
