/*
 * Keeps one player's coins, fuel, levels and unit counts as a view over a TdPlayerDef, storing no
 * unit counts of its own. Units live in PlayerDef.Groups, indexed by PlayerColor. The group at the
 * player's own PlayerId serves as the base, and the group at another color holds units moved out
 * toward that color. The move methods shift counts between the base and a color group, then report
 * the color group's new count to the animation processor. SetMinUnitAmounts snapshots the base
 * counts so the HowMany...CanSell methods report only units above that snapshot.
 */
using UnityEngine;

public class TDPlayer
{
    /// <summary>
    /// Receives the moved group's new count after every bomber or fighter move.
    /// </summary>
    private AirplaneAnimationProcessor AnimationProcessor = new AirplaneAnimationProcessor();
    /// <summary>
    /// Selling floors written by SetMinUnitAmounts; being public, they can also be set directly.
    /// </summary>
    public float MinArtileryNo;

    public float MinBombersNo;
    public float MinFightersNo;
    private TdPlayerDef PlayerDef;

    public TDPlayer(TdPlayerDef playerDef)
    {
        PlayerDef = playerDef;
    }

    public float Fuel
    {
        get { return PlayerDef.Fuel; }
        set { PlayerDef.Fuel = value; }
    }

    public TdRocket GetRocket
    {
        get { return PlayerDef.Rocket; }
    }

    public float Coins
    {
        get { return PlayerDef.Coins; }
        // The def stores coins as an int, so a fractional value is truncated, e.g. 12.9 becomes
        // 12.
        set { PlayerDef.Coins = (int) value; }
    }

    public int FactoryLevel
    {
        get { return PlayerDef.UnitLevel(TdObject.tdoFactory); }
        set { PlayerDef.SetLevel(TdObject.tdoFactory, value); }
    }

    public int GetBombersAttackingInDirection(PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        return aggressorGroup.Objects[(int) TdObject.tdoBomber].Count;
    }

    public int GetFightersAttackingInDirection(PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        return aggressorGroup.Objects[(int) TdObject.tdoFighter].Count;
    }

    /// <summary>
    /// Takes bombers out of the base group and adds them to the group of the given color, then
    /// reports that group's new count. Amounts are cast to int, and nothing here checks that the
    /// base holds enough. If color is the player's own id, both steps hit the same group, so for a
    /// whole amount the count ends where it started.
    /// </summary>
    public void MoveBombersOnTrack(float bombersNo, PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        BombersNo -= bombersNo;
        aggressorGroup.Objects[(int) TdObject.tdoBomber].Count += (int) bombersNo;
        AnimationProcessor.RegisterUnitsChange(color, TdObject.tdoBomber,
            aggressorGroup.Objects[(int) TdObject.tdoBomber].Count);
    }

    /// <summary>
    /// Reverse of MoveBombersOnTrack: the color group loses the bombers, the base gains them, and
    /// the color group's new count is reported.
    /// </summary>
    public void MoveBombersToBase(float bombersNo, PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        BombersNo += bombersNo;
        aggressorGroup.Objects[(int) TdObject.tdoBomber].Count -= (int) bombersNo;
        AnimationProcessor.RegisterUnitsChange(color, TdObject.tdoBomber,
            aggressorGroup.Objects[(int) TdObject.tdoBomber].Count);
    }

    public void MoveFightersNoTrack(float fightersNo, PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        FightersNo -= fightersNo;
        aggressorGroup.Objects[(int) TdObject.tdoFighter].Count += (int) fightersNo;
        AnimationProcessor.RegisterUnitsChange(color, TdObject.tdoFighter,
            aggressorGroup.Objects[(int) TdObject.tdoFighter].Count);
    }

    public void MoveFightersToBase(float fightersNo, PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        FightersNo += fightersNo;
        aggressorGroup.Objects[(int) TdObject.tdoFighter].Count -= (int) fightersNo;
        AnimationProcessor.RegisterUnitsChange(color, TdObject.tdoFighter,
            aggressorGroup.Objects[(int) TdObject.tdoFighter].Count);
    }

    /// <summary>
    /// Base units are the group at the player's own color, so this returns the same number as
    /// BombersNo.
    /// </summary>
    public float GetBombersInBase()
    {
        return GetBombersOnTrack(PlayerDef.PlayerId);
    }

    public float GetBombersOnTrack(PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);

        return aggressorGroup.Objects[(int) TdObject.tdoBomber].Count;
    }

    public float GetFightersInBase()
    {
        return GetFightersOnTrack(PlayerDef.PlayerId);
    }

    public float GetFightersOnTrack(PlayerColor color)
    {
        Group aggressorGroup = GetGroupByColor(color);
        return aggressorGroup.Objects[(int) TdObject.tdoFighter].Count;
    }

    /// <summary>
    /// Call before selling. E.g. 5 fighters at the snapshot and 8 now makes HowManyFightersCanSell
    /// return 3.
    /// </summary>
    public void SetMinUnitAmounts()
    {
        MinArtileryNo = ArtileryNo;
        MinFightersNo = FightersNo;
        MinBombersNo = BombersNo;
    }

    public float HowManyArtileryCanSell()
    {
        return ArtileryNo - MinArtileryNo;
    }

    public float HowManyFightersCanSell()
    {
        return FightersNo - MinFightersNo;
    }

    public float HowManyBombersCanSell()
    {
        return BombersNo - MinBombersNo;
    }

    /// <summary>
    /// Buys through the def with the amount truncated to int, then returns the count the def
    /// reports for the Home group of that type.
    /// </summary>
    public int BuyUnits(TdObject type, float amount)
    {
        PlayerDef.BuyUnits(type, (int) amount);
        return PlayerDef.UnitCountForGroup(type, PlayerColor.Home, 0);
    }

    /// <summary>
    /// The setter truncates to int and writes straight into the base group, without going through
    /// PlayerDef.BuyUnits.
    /// </summary>
    public float ArtileryNo
    {
        get
        {
            Group baseGroup = GetBaseGroup();
            return baseGroup.Objects[(int) TdObject.tdoArtilery].Count;
        }
        set
        {
            Group baseGroup = GetBaseGroup();
            baseGroup.Objects[(int) TdObject.tdoArtilery].Count = (int) value;
        }
    }

    public float BombersNo
    {
        get
        {
            Group baseGroup = GetBaseGroup();
            return baseGroup.Objects[(int) TdObject.tdoBomber].Count;
        }
        set
        {
            Group baseGroup = GetBaseGroup();
            baseGroup.Objects[(int) TdObject.tdoBomber].Count = (int) value;
        }
    }

    public float FightersNo
    {
        get
        {
            Group baseGroup = GetBaseGroup();
            return baseGroup.Objects[(int) TdObject.tdoFighter].Count;
        }
        set
        {
            Group baseGroup = GetBaseGroup();
            baseGroup.Objects[(int) TdObject.tdoFighter].Count = (int) value;
        }
    }

    /// <summary>
    /// Read, add one, write back; no upper limit is applied here.
    /// </summary>
    public void LevelUpUnit(TdObject type)
    {
        int level = PlayerDef.UnitLevel(type);
        PlayerDef.SetLevel(type, level + 1);
    }

    public int GetUnitCount(TdObject type)
    {
        return PlayerDef.UnitCount(type, UnitSumType.Count);
    }

    public int GetUnitLevel(TdObject type)
    {
        PlayerDef.VerifyMySerialId("UnitLevel from TDPlayer");
        return PlayerDef.UnitLevel(type);
    }

    private Group GetBaseGroup()
    {
        return PlayerDef.Groups[(int) PlayerDef.PlayerId];
    }

    /// <summary>
    /// Indexes Groups by the color's enum value, so the color must fall inside the Groups array.
    /// </summary>
    private Group GetGroupByColor(PlayerColor color)
    {
        return PlayerDef.Groups[(int) color];
    }
}
