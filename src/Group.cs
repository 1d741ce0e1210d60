/*
 * Holds one player's force as four per-type MonoGroup slots, and sums, copies, merges and reports
 * them for clash handling. The constructor fills every slot, so most methods index Objects[0..3]
 * without null checks. Merging goes slot by slot through MonoGroup.AddMonoGroup. CopyFrom can diff
 * an earlier group against a later copy to feed TdPlayerStat. Fuel, Coins, ClashSaldo and Summary
 * read the counters that MonoGroup.DestroyUnits fills, and ClearLoses, ClearUnits and
 * ClearLastClashInfo each reset a different subset of them.
 */
using System;

public class Group
{
    /// <summary>
    /// Slot i holds units of type (TdObject)i. CopyFrom's statistics treat slot 1 as fighters, 2 as
    /// bombers and 3 as artillery.
    /// </summary>
    public MonoGroup[] Objects = new MonoGroup[4];
    public PlayerColor Owner;

    public PlayerColor Direction;
    public ClashReason Reason = ClashReason.User;
    public TdSuperpower AssignedSuperpower = TdSuperpower.None;

    public Group()
    {
        for (int o=0; o<4; ++o)
        {            
            Objects[o] = new MonoGroup((TdObject) o);
        }
    }

    public Group(PlayerColor own, PlayerColor Dir):this()
    {
        Direction = Dir;
        Owner = own;
    }

    /// <summary>
    /// Each slot pulls all of its counterpart's units and counters (MoveCount -1). With ClearSource
    /// false the source keeps its counts as well.
    /// </summary>
    public void AddGroup(Group g, bool ClearSource)
    {
        A.ssert(Owner == g.Owner, "Can't between different owners");

        for(int i=0; i<4; i++)
        {
            Objects[i].AddMonoGroup(g.Objects[i], -1, ClearSource);
        }
    }

    /// <summary>
    /// Copies obj into this group. With Stat given, this group is taken as the earlier state and
    /// obj as the later one: 10 bombers here and 7 in obj add 3 to BombersLost, while the fuel,
    /// coin and attack figures add obj minus this.
    /// </summary>
    public Group CopyFrom(Group obj, 
        TdPlayerStat Stat = null,
        bool CopyDefinition = true)
    {
        if (Stat != null)
        {
            Stat.ArtileryLost += (Objects[3].Count - obj.Objects[3].Count);
            Stat.BombersLost += (Objects[2].Count - obj.Objects[2].Count);
            Stat.FightersLost += (Objects[1].Count - obj.Objects[1].Count);
            Stat.FuelScored += (obj.Fuel(true, false) - Fuel(true, false));
            // Fuel won from bombing is added only when obj has some. BombersDestroyed on the next
            // lines adds obj's total, not a difference.
            if (obj.Fuel(false, true) > 0)
            {
                Stat.FuelWin += (obj.Fuel(false, true) - Fuel(false, true));
            }
            Stat.CoinsScored += (obj.Coins() - Coins());
            Stat.BombersDestroyed += (obj.Objects[2].BombersDestroyed);

            for(int i=0; i<4; ++i)
            {
                Stat.AttackCount += (obj.Objects[i].AttackCount - Objects[i].AttackCount);
                Stat.CriticalCount += (obj.Objects[i].CriticalCount - Objects[i].CriticalCount);
                Stat.AllCriticalSum += (obj.Objects[i].CriticalSum - Objects[i].CriticalSum);
            }
        }

        A.ssert(CopyDefinition == (Stat == null), "Clash stat should by used only when no copy definition");

        // Without definition copying, owner, direction, reason, superpower and each slot's level,
        // type and bonuses stay as they are, and only counts and results are taken.
        if (CopyDefinition)
        {
            Owner = obj.Owner;
            Direction = obj.Direction;
            Reason = obj.Reason;
            AssignedSuperpower = obj.AssignedSuperpower;
        }

        for (int i=0; i<4; ++i)
        {
            if (Objects[i] == null)
            {
                Objects[i] = new MonoGroup(obj.Objects[i].Type).CopyFrom(obj.Objects[i], true);
            }
            else
            {
                Objects[i].CopyFrom(obj.Objects[i], CopyDefinition);
            }
        }

        return this;
    }

    public bool HasSuperpower(TdSuperpower Power)
    {
        return Power == AssignedSuperpower;
    }

    /// <summary>
    /// Writes the superpower to the group and to every slot, because slots check it themselves; for
    /// example, DestroyUnits reads HalfLooses on the slot.
    /// </summary>
    public void SetSuperpower(TdSuperpower Power)
    {
        AssignedSuperpower = Power;
        foreach (MonoGroup obj in Objects)
        {
            obj.AssignedSuperpower = Power;
        }
    }

    public void SetForceBonus(float Value)
    {
        foreach (MonoGroup obj in Objects)
        {
            if (obj != null)
            {
                obj.CriticalBonus = Value;
            }
        }
    }

    public void SetCriticalBonus(TdObject ObjectType, float value, bool Add = false)
    {
        if (ObjectType == TdObject.tdoAll)
        {
            foreach (MonoGroup monoObj in Objects)
            {
                if (monoObj == null)
                {
                    continue;
                }
                // Adding combines the chances as independent events: a bonus of 0.2 plus 0.5 gives
                // 0.2 + 0.5 * 0.8 = 0.6, so values within 0 to 1 stay within 0 to 1.
                if (Add)
                {
                    monoObj.CriticalBonus += value * (1 - monoObj.CriticalBonus);
                }
                else
                {
                    monoObj.CriticalBonus = value;
                }
            }
        }
        else
        {
            // A single type indexes Objects directly, so ObjectType must be one of the four slot
            // values here.
            if (Add)
            {
                Objects[(int)ObjectType].CriticalBonus += value * (1 - Objects[(int)ObjectType].CriticalBonus);
            }
            else
            {
                Objects[(int)ObjectType].CriticalBonus = value;
            }

        }
    }

    public float GetCriticalBonus(TdObject ObjectType)
    {
        return Objects[(int)ObjectType].CriticalBonus;
    }

    public float Fuel(bool FuelScored = true, bool FuelWin = false)
    {
        float result = 0;
        for (int i = 0; i < 4; ++i)
        {
            if (FuelScored)
            {
                result += Objects[i].FuelScored;
            }
            if (FuelWin)
            {
                result += Objects[i].FuelWin;
            }
        }
        return result;
    }

    public int Coins()
    {
        int result = 0;
        for (int i = 0; i < 4; ++i)
        {
            result += Objects[i].CoinsScored;
        }
        return result;
    }

    /// <summary>
    /// Zeroes losses and fuel results per slot. Unit counts, coins scored, LastClashLost and the
    /// attack counters are kept.
    /// </summary>
    public void ClearLoses()
    {
        for (int i = 0; i < 4; ++i)
        {
            Objects[i].CountLost = 0;
            Objects[i].CountLostCritical = 0;
            Objects[i].BombersDestroyed = 0;
            Objects[i].FuelScored = 0;
            Objects[i].FuelWin = 0;
            Objects[i].FuelWinFromDestroyedBombers = 0;
        }
    }

    /// <summary>
    /// Weights bombers 1.0 and fighters 0.7, each scaled by 1 + 0.1 * Level: 10 level-1 bombers and
    /// 10 level-2 fighters give 11 + 8.4 = 19.4. The other slots do not count.
    /// </summary>
    public float OffensivePower()
    {
        return (1.0f * Objects[(int)TdObject.tdoBomber].Count * 
            (1+0.1f * Objects[(int)TdObject.tdoBomber].Level)
            +
            0.7f * Objects[(int)TdObject.tdoFighter].Count * 
            (1+0.1f * Objects[(int)TdObject.tdoFighter].Level));
    }


    public bool Empty()
    {
        foreach (MonoGroup g in Objects)
        {
            if (g.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Heads the text with the group's fuel balance. Slots with no units and no losses add nothing.
    /// </summary>
    public string Summary()
    {
        float FuelSaldo = ClashSaldo();
        string Result = "\r\nFuel saldo for group " + Owner + ": " + FuelSaldo + "f, attack reason: " + Reason + "\r\n";
        for (int i = 0; i < 4; ++i)
        {
            Result += Objects[i].Summary();
        }
        return Result;
    }

    public float ClashSaldo() //compute total (clash) fuel profit of group
    {
        float Fuel = 0;
        for (int i = 0; i < 4; ++i)
        {
            Fuel += Objects[i].ClashSaldo();
        }
        return Fuel;
    }

    /// <summary>
    /// Reports the bomber slot (index 2) only. BombingInfo, if given, is filled before any text.
    /// Each line of text appears only when its figure is positive, so an idle group yields an empty
    /// string.
    /// </summary>
    public string ClashGroupBombingDesc(bool Details, P3BombingDesc BombingInfo, int DefInitFuel)
    {
        string Description = String.Empty;

        if (BombingInfo != null)
        {
            BombingInfo.SetBombingInfo(Objects[2].CoinsScored, DefInitFuel, (int)Objects[2].FuelWin, Objects[2].BombersDestroyed, Objects[2].Count);
        }

        if (Objects[2].Count > 0)
        {
            Description += ("\r\n" + Owner + " " + Objects[2].Count + " bombers bombing, reason: " + Reason + "\r\n");
        }

        if (Objects[2].CoinsScored > 0)
        {
            Description += (Owner + " bombers scored " + Objects[2].CoinsScored + " coin(s)\r\n");
        }

        if (Objects[2].FuelWin > 0)
        {
            Description += (Owner + " bombers scored " + Objects[2].FuelWin + " fuel(s)\r\n");
        }

        if (Objects[2].BombersDestroyed > 0)
        {
            Description += (Owner + " bombers destroyed " + Objects[2].BombersDestroyed + " bomber(s) taking " + Objects[2].FuelWinFromDestroyedBombers + " fuel.\r\n");
        }
        return Description;
    }

    public void ClearUnits()
    {
        for (int i=0; i<4; ++i)
        {
            Objects[i].Count = 0;
        }
    }

    public void ClearLastClashInfo()
    {
        for (int i=0; i<4; ++i)
        {
            Objects[i].LastClashLost = 0;
        }
    }

    /// <summary>
    /// Lists each slot with critical losses as ", [owner ]type count". The leading comma is left
    /// for the caller, and with no such slot the result is an empty string.
    /// </summary>
    public string Diag_CriticalInfo(bool ShowOwner)
    {
        string Info = String.Empty;
        bool EmptyInfo = true;
        foreach (MonoGroup obj in Objects)
        {
            if (obj.CountLostCritical > 0)
            {
                Info += ", " + 
                    (ShowOwner ? Owner.ToString() + " " : String.Empty) + 
                    obj.Type.ToString() + " " + obj.CountLostCritical;
                EmptyInfo = false;
            }
        }
        return EmptyInfo ? String.Empty : Info;
    }
}
