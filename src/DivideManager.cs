/// <summary>
/// Splits a defending group into one group per opponent color, four in all, and merges the parts
/// back into the main defender. InitInfo starts a phase with empty groups that carry the defender's
/// owner and superpower. SetUnits then fills counts and stats per opponent and unit type.
/// SignalDefDivided marks the split as done, after which ShouldDivideDef returns false for that
/// phase, and RestoreMainGroup puts the parts back into the main group.
/// </summary>
public class DivideManager
{
  private ClashPhase DefDividedForPhase = ClashPhase.NoClash;
  private ClashPhase AttDividedForPhase = ClashPhase.NoClash;
  private bool SourceOfData = true;  // False if we are reseting already divided data
  public Group[] DivDefenders = new Group[4];
  private P3RunInfo[] DuelInfo = new P3RunInfo[4];
  /// <summary>
  /// Only unit-type indexes 1 and 3 can be split: SetUnits asserts it, and RestoreMainGroup zeroes
  /// only those counts.
  /// </summary>
  private bool[] SupportedUnits = {false, true, false, true};
  
  public DivideManager()
  {
    int i;
    for (i = 0; i < 4; i++)
    {
      DivDefenders[i] = new Group();
      DuelInfo[i] = new P3RunInfo();
    }
  }
  public void ClearDuelInfo()
  {
    int i;
    
    for (i = 0; i < 4; i++)
    {
      DuelInfo[i] = new P3RunInfo();
    }
  }
  public P3RunInfo[] DuelsForAllPlayers()
  {
    return DuelInfo;
  }
  public P3RunInfo Duel(PlayerColor OppColor)
  {
    return DuelInfo[(int)OppColor];
  }
  public MonoGroup GetMonoGroup(PlayerColor Opponent, TdObject UnitType)
  {
    return DivDefenders[(int)Opponent].Objects[(int)UnitType];
  }
  public void SignalDefDivided()
  {
    // Copies the phase from the last InitInfo, so the marker only ever moves to a phase that was
    // initialized.
    DefDividedForPhase = AttDividedForPhase;
  }
  public bool ShouldDivideDef(ClashPhase Phase)
  {
    return  !(Phase == DefDividedForPhase);
  }
  public void InitInfo(Group Defenders, ClashPhase Phase)
  {
    DefDividedForPhase = ClashPhase.NoClash;
    AttDividedForPhase = Phase;
    for (int j = 0; j < 4; j++)
    {
      DivDefenders[j] = new Group(Defenders.Owner, (PlayerColor)j);
      DivDefenders[j].SetSuperpower(Defenders.AssignedSuperpower);
    }
  }
  public void SetUnits(PlayerColor OppColor, TdObject UnitType, int Count, int Level, float CriticalBonus, float ForceCritical, TdSuperpower Power)
  {
    A.ssert(SupportedUnits[(int)UnitType], "not supported unit for divide");
    DivDefenders[(int)OppColor].Objects[(int)UnitType].Count = Count;
    DivDefenders[(int)OppColor].Objects[(int)UnitType].Level = Level;
    DivDefenders[(int)OppColor].Objects[(int)UnitType].CriticalBonus = CriticalBonus;
    DivDefenders[(int)OppColor].Objects[(int)UnitType].ForceCritical = ForceCritical;
    DivDefenders[(int)OppColor].Objects[(int)UnitType].AssignedSuperpower = Power;
  }
  public void RestoreMainGroup(Group Defenders, bool DivideValidData)
  {
    SourceOfData = DivideValidData;
    bool mDefDivided = !(DefDividedForPhase == ClashPhase.NoClash);
    // A split exists only after SignalDefDivided; the supported counts are zeroed so the main
    // group is rebuilt from the split parts instead of keeping its old totals.
    if (mDefDivided)   // then reset defender
    {
      for (int i = 0; i < 4; i++)
      {
        if (SupportedUnits[i])
        {
          Defenders.Objects[i].Count = 0;
        }
      }
    }
    for (int i = 0; i < 4; i++)
    {
      if (DivDefenders[i] != null) {
        if(mDefDivided) {
          Defenders.AddGroup(DivDefenders[i], false);
        }
      }            
      // With invalid data the parts are dropped after merging and stay null until InitInfo runs
      // again.
      if (DivideValidData == false) DivDefenders[i] = null;
    }
  }
  public void Validate(Group Defenders)
  {
    // After a restore with invalid data the parts are null, so there is nothing to check.
    if (SourceOfData == false) return;
    for (int i = 0; i < 4; i++)
    {
      if (SupportedUnits[i])
      {
        int sum = 0;
        for (int j = 0; j < 4; j++)
        {
          sum += DivDefenders[j].Objects[i].Count + DivDefenders[j].Objects[i].CountLost;
        }
      }
    }
  }
}
