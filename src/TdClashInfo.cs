/*
 * Records one clash between a defender and an attacker unit group: the colors, unit types, counts
 * and levels of both sides, plus each side's losses, critical-hit losses and fuel scored. The loss
 * and fuel fields start at zero and are written by the clash code afterwards. ClashInfo renders
 * the record as one log line, with an arrow for the attack type.
 */
using System;

/// <summary>
/// Attack type during the one clash
/// </summary>
public class TdClashInfo
{
  ClashAttackType Type;
  PlayerColor Defender;
  TdObject DefenderUnitsType;
  PlayerColor Attacker;
  TdObject AttackerUnitsType;  
  public int DefenderUnits;    // number of defender units
  public bool DefenderCriticalHitTaken;
  public int DefenderCriticalHitLoss;
  public int DefenderLoss;
  public float DefenderFuelScored;
  public int DefenderLevel;
  
  public int AttackerUnits;
  public bool AttackerCriticalHitTaken;
  public int AttackerCriticalHitLoss;
  public int AttackerLoss;
  public float AttackerFuelScored;
  public int AttackerLevel;

  public TdClashInfo(ClashAttackType Type, PlayerColor Defender,
    PlayerColor Attacker, TdObject DefenderUnitsType, TdObject AttackerUnitsType,
    int DefenderUnits, int AttackerUnits,int DefenderLevel, int AttackerLevel)
  {
    this.Attacker = Attacker;
    this.Defender = Defender;
    this.Type = Type;
    this.DefenderUnitsType = DefenderUnitsType;
    this.AttackerUnitsType = AttackerUnitsType;
    this.DefenderUnits = DefenderUnits;
    this.AttackerUnits = AttackerUnits;
    this.DefenderLevel = DefenderLevel;
    this.AttackerLevel = AttackerLevel;
    DefenderCriticalHitTaken = false;
    DefenderCriticalHitLoss = 0;
    DefenderLoss = 0;
    DefenderFuelScored = 0;

    AttackerCriticalHitTaken = false;
    AttackerCriticalHitLoss = 0;
    AttackerLoss = 0;
    AttackerFuelScored = 0;
  }
  public string ClashInfo()
  {
    // Substring(0,1) takes the first letter of the color and Substring(3,1) the fourth character
    // of the unit type name, F for tdoFighter; a shorter name throws ArgumentOutOfRangeException.
    // The loss shown adds regular and critical losses.
    string info = this.Defender.ToString().Substring(0,1) + this.DefenderUnitsType.ToString().Substring(3,1) + " lost " + (this.DefenderLoss + this.DefenderCriticalHitLoss);
    if (DefenderCriticalHitTaken)
    {
      info += " (" + DefenderCriticalHitLoss + " CRIT+" + this.DefenderLoss + ")";
    }
    info += "/" + this.DefenderUnits + "(" + this.DefenderLevel + ") [" +(DefenderFuelScored)+"f]";
    // Any other attack type adds no arrow.
    switch (Type)
    {
      case ClashAttackType.Both:
        info += " <-> ";
        break;
      case ClashAttackType.Attacker:
        info += " <- ";
        break;
      case ClashAttackType.Defender:
        info += " -> ";
        break;
    }
    info += " vs ";
    info += this.Attacker.ToString().Substring(0,1) + this.AttackerUnitsType.ToString().Substring(3,1) + " lost " + (AttackerLoss + AttackerCriticalHitLoss);

    if (AttackerCriticalHitTaken)
    {
      info += " (" + AttackerCriticalHitLoss + " CRIT+" + AttackerLoss + ")";
    }
    info += "/" + AttackerUnits + "(" + AttackerLevel + ") [" + (AttackerFuelScored) + "f]";
    return info;
  }
}
