/*
 * Holds one player's economy, army and superpower state. Fuel and coins are split between a base
 * amount and amounts held in the four groups. The Fuel and Coins properties add the groups to the
 * base, and their setters change only the base so that the total becomes the assigned value.
 * InitNewWave runs the per-wave upkeep: it reads and clears loss counters, recomputes the critical
 * bonus against all four players, charges or expires the superpower and, in rocket games,
 * re-randomizes part costs. ClearClashInfo and FillClashInfo must bracket a clash, and
 * CollectToBase then moves scored resources and air units home.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class TdPlayerDef
{
	public float BaseFuel;
	public int BaseCoins;
	public PlayerColor PlayerId;
	public float DefenceCriticalBonus;
	public float LostCoinsCriticalBonus;
	/// <summary>
	/// Amount CalcCriticalBonus takes off LostCoinsCriticalBonus on each call.
	/// </summary>
	public const float DecreaseLostCoinsCriticalBonus = 0.1f;
	/// <summary>
	/// Taken from TdGameState.GetActSerialId at construction and checked later by VerifyMySerialId.
	/// </summary>
	int PlayerDefSerialId;
	/// <summary>
	/// One level per unit type, starting at 1; SetLevel keeps it in step with every group's object
	/// level.
	/// </summary>
	public Int32[] ObjectLevels = new Int32[4];
	/// <summary>
	/// Indexed by PlayerColor; group i is built as Group(PlayerId, (PlayerColor)i), so the group at
	/// PlayerId's index is the player's home group.
	/// </summary>
	public Group[] Groups = new Group[4];
	public string Info = string.Empty;
	public string ExtraInfo = string.Empty;
	/// <summary>
	/// Charge toward the player's own superpower; 0.99 or more counts as ready.
	/// </summary>
	public float SuperpowerReady;
	public bool SuperpowerActive;
	public TdPlayerStat Stat = new TdPlayerStat();
	public TdPlayerType PlayerType;
	public PlayerInfo Phase3PlayerInfo = new PlayerInfo();
	[SerializeField]
	public TdRocket Rocket = new TdRocket();
    public bool StdFuelSupport = true;
    public bool StdCoinSupport = true;
	public float ForceBonus = -1.0f;
	public TdSuperpower GrowingSuperpower = TdSuperpower.None;
	public TdSuperpower ActiveSuperpower = TdSuperpower.None;
	/// <summary>
	/// Queued superpowers; they are used before the player's own one.
	/// </summary>
	public List<TdSuperpower> ExtraSuperpowerQueue = new List<TdSuperpower>(3);
	/// <summary>
	/// Last wave on which ActiveSuperpower still holds, or -1 when none is running.
	/// </summary>
	public int SuperpowerValidLimit = -1;

	/// <summary>
	/// Example: groups hold 5 fuel and the base holds 10, so Fuel is 15; assigning 12 sets BaseFuel
	/// to 7 and leaves the groups unchanged.
	/// </summary>
	public float Fuel
	{
		get
		{
			return (GroupFuel() + BaseFuel);
		}
		set
		{
			BaseFuel = value - GroupFuel();
		}
	}

	public int Coins
	{
		get
		{
			return (GroupCoins() + BaseCoins);
		}
		set
		{
			BaseCoins = value - GroupCoins();
		}
	}

	public TdPlayerDef()
	{
		PlayerId = PlayerColor.Blue;
		for (int i = 0; i < 4; ++i)
			ObjectLevels[i] = 1;
		for (int i = 0; i < 4; ++i)
			Groups[i] = new Group(PlayerId, (PlayerColor) i);

		PlayerDefSerialId = TdGameState.GetActSerialId();
	}

	public TdPlayerDef(PlayerColor Id)
	{
		PlayerId = Id;
		for (int i = 0; i < 4; ++i)
			ObjectLevels[i] = 1;
		for (int i = 0; i < 4; ++i)
			Groups[i] = new Group(Id, (PlayerColor) i);

		PlayerDefSerialId = TdGameState.GetActSerialId();
	}
	public bool TestPlayer()
	{
		// ManageSuperpower keeps a test player's charge at 1.1, so its superpower is always ready.
		return Info.Contains("Test");
	}

	public void VerifyMySerialId(string Info)
	{
		TdGameState.VerifySerialId(PlayerDefSerialId, "PlayerDef " + Info);
	}

	float GroupFuel()
	{
		float Ret = 0;
		for (int i = 0; i < 4; ++i)
			Ret += Groups[i].Fuel(true, true);
		return Ret;
	}

	public float GetDefenceCriticalBonuses()
	{
		return DefenceCriticalBonus + LostCoinsCriticalBonus;
	}

	public void SetDefenceCriticalBonus(float newBonus)
	{
		DefenceCriticalBonus = newBonus;
	}

	public void SetDefenceLostCoinsBonus(float newBonus)
	{
		LostCoinsCriticalBonus = newBonus;
	}

	/// <summary>
	/// Each part gets default ± up to 20% when GetRandom is within 0..1. Example: default 20 and
	/// random 1.0 give 20 + 8 × 0.5 = 24; random 0 gives 16. The int cast truncates.
	/// </summary>
	public void RecalculateRocketParts()
	{
		if (Rocket == null)
			return;

		TdRocket.RocketPart part = TdRocket.RocketPart.FirstElem;
		for (; part < TdRocket.RocketPart.PartsCount; ++part)
		{
			int defaultCost = Rocket.GetDefaultPartCost(part);
			int randomCost = (int)(defaultCost + ((defaultCost * 0.4f) * (TdGameState.GetRandom() - 0.5)));
			Rocket.SetActualPartCost(part, randomCost);
		}

		// The log line reports only the first part's new cost.
		A.Write("" + PlayerId + " rocket part randomized to " + Rocket.GetActualPartCost(TdRocket.RocketPart.FirstElem), 2);
	}

	int GroupCoins()
	{
		int Ret = 0;
		for (int i = 0; i < 4; ++i)
			Ret += Groups[i].Coins();
		return Ret;
	}

	public PlayerInfo GetPlayerInfo()
	{
		return (Phase3PlayerInfo);
	}

	/// <summary>
	/// Stores the current unit counts and base resources as a snapshot. FillClashInfo subtracts the
	/// post-clash values from it, so this must run first.
	/// </summary>
	public void ClearClashInfo()
	{
		Phase3PlayerInfo.FightersLost = UnitCount(TdObject.tdoFighter);
		Phase3PlayerInfo.BombersLost = UnitCount(TdObject.tdoBomber);
		Phase3PlayerInfo.ArtileryLost = UnitCount(TdObject.tdoArtilery);
		Phase3PlayerInfo.ArtileryLostCritical = 0;
		Phase3PlayerInfo.FightersLostCritical = 0;
		Phase3PlayerInfo.BombersLostCritical = 0;
		Phase3PlayerInfo.CoinsEarned = BaseCoins;
		Phase3PlayerInfo.FuelEarned = BaseFuel;
		Phase3PlayerInfo.InitCoins = BaseCoins;
		Phase3PlayerInfo.InitFuel = BaseFuel;
		Phase3PlayerInfo.Power = 0;
	}

	/// <summary>
	/// Example: 10 fighters before and 7 after give FightersLost 3. CoinsEarned and FuelEarned
	/// become the change in the base amounts only.
	/// </summary>
	public void FillClashInfo()
	{
		Phase3PlayerInfo.FightersLost -= UnitCount(TdObject.tdoFighter);
		Phase3PlayerInfo.BombersLost -= UnitCount(TdObject.tdoBomber);
		Phase3PlayerInfo.ArtileryLost -= UnitCount(TdObject.tdoArtilery);
		Phase3PlayerInfo.CoinsEarned = BaseCoins - Phase3PlayerInfo.CoinsEarned;
		Phase3PlayerInfo.FuelEarned = BaseFuel - Phase3PlayerInfo.FuelEarned;
		Phase3PlayerInfo.FightersLostCritical = UnitCount(TdObject.tdoFighter, UnitSumType.LostCritical);
		Phase3PlayerInfo.BombersLostCritical = UnitCount(TdObject.tdoBomber, UnitSumType.LostCritical);
		Phase3PlayerInfo.ArtileryLostCritical = UnitCount(TdObject.tdoArtilery, UnitSumType.LostCritical);
		Phase3PlayerInfo.Power = PlayerValue();
	}

	/// <summary>
	/// Returns an empty string when no group reports anything, and otherwise the player id followed
	/// by each group's text, separated by commas.
	/// </summary>
	public string Diag_CriticalInfo()
	{
		string CritInfo = string.Empty;
		foreach (Group G in Groups)
		{
			string S = G.Diag_CriticalInfo(false);
			if (S != string.Empty)
				CritInfo += ", " + S;
		}

		if (CritInfo != string.Empty)
			CritInfo = " " + PlayerId + CritInfo;
		return (CritInfo);
	}

	public string Name()
	{
		return ("" + PlayerId + " (" + Info + " " + ExtraInfo + ")");
	}
    /// <summary>
    /// The parameters shadow the fields, so the fields are reached through this.
    /// </summary>
    public void SetInfo(string Info, bool ExtraInfo)
	{
		if (ExtraInfo)
			this.ExtraInfo = Info;
		else
			this.Info = Info;
	}

	public void SetPlayerType(TdPlayerType PType)
	{
		PlayerType = PType;
	}

	/// <summary>
	/// Coins are converted to fuel terms at the artillery coin value.
	/// </summary>
	public float Wealth()
	{
		return (Coins * TdGameParamDef.CoinValue((int)TdObject.tdoArtilery) + Fuel);
	}

	/// <summary>
	/// Adds the cost of each level from 2 up to Level, so level 1 is worth 0; level 3 is worth
	/// cost(2) + cost(3).
	/// </summary>
	int UpgradeValue(TdObject ObjectType, int Level)
	{
		int Sum = 0;
		for (int i = 2; i <= Level; ++i)
			Sum += TdGameParamDef.UpgradeCost(ObjectType, i);
		return (Sum);
	}

	/// <summary>
	/// For each of the four unit types it adds units × unit cost at the current level, plus the
	/// upgrades paid, converted by the coin value. It then adds fuel and, optionally, coins.
	/// </summary>
	public float PlayerValue(bool IncludeCoins = (true))
	{
		int i;
		float Sum = 0;
		for (i = 0; i < 4; ++i)
		{
			Sum += UnitCount((TdObject) i) * TdGameParamDef.UnitCost((TdObject) i, UnitLevel((TdObject) i));
			Sum += UpgradeValue((TdObject) i, UnitLevel((TdObject) i)) * TdGameParamDef.CoinValue((int)TdObject.tdoArtilery);
		}
		Sum += Fuel;
		if (IncludeCoins)
			Sum +=  Coins * TdGameParamDef.CoinValue((int)TdObject.tdoArtilery);
		return (Sum);
	}

	public int UnitLevel(TdObject UnitType)
	{
		return ObjectLevels[(int) (UnitType)];
	}

	/// <summary>
	/// Artillery is weighted 2 and fighters 0.7, each scaled by 1 + 0.5 × level; for example, 4
	/// artillery at level 2 contribute 2 × 4 × 2 = 16.
	/// </summary>
	public float DefensivePower()
	{
		return (2 * UnitCount(TdObject.tdoArtilery) * (1 + 0.5f * UnitLevel(TdObject.tdoArtilery))
				+ 0.7f * UnitCount(TdObject.tdoFighter) * (1 + 0.5f * UnitLevel(TdObject.tdoFighter)));
	}

	public float OffensivePower()
	{
		float Ret = 0;
		for (int i = 0; i < 4; ++i)
			Ret += Groups[i].OffensivePower();

		return Ret;
	}

	/// <summary>
	/// Puts all units of the type in the home group and zeroes that type in every other group.
	/// </summary>
	public void SetUnitCount(TdObject ObjectType, int Count)
	{
		for (int i = 0; i < 4; ++i)
			if (i == ((int) (PlayerId)))
				Groups[i].Objects[(int) (ObjectType)].Count = Count;
			else
				Groups[i].Objects[(int) (ObjectType)].Count = 0;
	}

	public void SetLevel(TdObject Object, int NewLevel)
	{
		A.ssert(NewLevel >= 1, "Can't set level below 1");
		ObjectLevels[(int) Object] = NewLevel;
		for (int i = 0; i < 4; ++i)
			Groups[i].Objects[(int) Object].Level = NewLevel;
	}

	/// <summary>
	/// Sums the chosen counter over all four groups; an unlisted SumType yields 0.
	/// </summary>
	public int UnitCount(TdObject UnitType, UnitSumType SumType = UnitSumType.Count)
	{
		int Ret = 0;
		for (int i = 0; i < 4; ++i)
			switch (SumType)
			{
				case UnitSumType.Count:
					Ret += Groups[i].Objects[(int)UnitType].Count;
					break;
					
				case UnitSumType.Lost:
					Ret += Groups[i].Objects[(int)UnitType].CountLost;
					break;

				case UnitSumType.LostCritical:
					Ret += Groups[i].Objects[(int)UnitType].CountLostCritical;
					break;

				default:
					break;
			}

		return Ret;
	}

	/// <summary>
	/// Home is mapped to the player's own group. Normalizing multiplies by 1.7^n and truncates: 10
	/// units with n = 2 give 28.
	/// </summary>
	public int UnitCountForGroup(TdObject UnitType, PlayerColor Group, int NormalizeByLevel = 0)
	{
		if (Group == PlayerColor.Home)
			Group = PlayerId;
		int Count = Groups[(int)Group].Objects[(int)UnitType].Count;

		if (NormalizeByLevel == 0)
			return Count;

		return ((int) (Count * Math.Pow(1.7f, NormalizeByLevel)));
	}
		
	public int AllUnitCount()
	{
		int Ret = 0;
		for (int i = 0; i < 4; ++i)
			Ret += UnitCount((TdObject)i);
		return Ret;
	}
    /// <summary>
    /// Turning off standard fuel sets ObjectLevels[0] to 0, and AddFactoryOutput passes that level
    /// to FuelProduction.
    /// </summary>
    public void SwitchStdFuelCoinSupport(bool StdFuelOn, bool StdCoinOn)
    {
        StdFuelSupport = StdFuelOn;
        StdCoinSupport = StdCoinOn;
        if (!StdFuelSupport)
            ObjectLevels[0] = 0;
    }
	public void AddFactoryOutput()
	{
		BaseFuel += (TdGameState.ParamDef.FuelProduction(ObjectLevels[0]));
	}

	/// <summary>
	/// Earned coins are dropped while standard coin support is off.
	/// </summary>
	public void AddEarnedCoins(int EarnedCoins)
	{
		if (StdCoinSupport == true)
			BaseCoins += EarnedCoins;
	}

	/// <summary>
	/// Index 1 is checked against FighterCount and index 2 against BomberCount. The counts are
	/// moved whatever the checks found; the return value only reports whether enough units were
	/// present.
	/// </summary>
	public bool MoveObjectsToGroup(PlayerColor ToGroup, PlayerColor FromGroup, int FighterCount, int BomberCount)
	{
		bool Ret = true;
		if (Groups[(int) (FromGroup)].Objects[1].Count < FighterCount)
		{
			A.ssert(false, "Trying to move objects: " + FighterCount + " from group of " + Groups[(int) (FromGroup)].Objects[1].Count);
			Ret = false;
		}
		if (Groups[(int) (FromGroup)].Objects[2].Count < BomberCount)
		{
			A.ssert(false, "Trying to move objects: " + BomberCount + " from group of " + Groups[(int) (FromGroup)].Objects[2].Count);
			Ret = false;
		}

		Groups[(int) (FromGroup)].Objects[1].Count -= FighterCount;
		Groups[(int) (ToGroup)].Objects[1].Count += FighterCount;
		Groups[(int) (FromGroup)].Objects[2].Count -= BomberCount;
		Groups[(int) (ToGroup)].Objects[2].Count += BomberCount;
		return Ret;
	}

	/// <summary>
	/// Prices the next level. Paying through the Coins setter takes the whole cost from BaseCoins
	/// and leaves group coins untouched.
	/// </summary>
	public bool MakeUpgrade(TdObject ObjectType)
	{
		int Level = ObjectLevels[(int) (ObjectType)];
		int UpgradeCost = TdGameParamDef.UpgradeCost(ObjectType, Level + 1);
		bool Ret = true;
		if (UpgradeCost <= Coins)
		{
			Coins -= UpgradeCost;
			SetLevel(ObjectType, Level + 1);
			A.Write("!!! Upgrade performed! Player " + PlayerId + " upgraded " + ObjectType + " to level " + (Level + 1) + " for " + UpgradeCost + " coins", 2);
			Ret = true;
		}
		else
		{
			A.Write("Can not perform upgrade for " + PlayerId + " of " + ObjectType + " to level " + (Level + 1) + ", cost: " + UpgradeCost + ", available coins: " + Coins, 2);
			Ret = false;
		}
		return Ret;
	}

	/// <summary>
	/// For every group, positive scored and won fuel and scored coins are added to the base, and
	/// those counters are cleared. Fighters and bombers held outside the home group are then moved
	/// into it.
	/// </summary>
	public void CollectToBase()
	{
		for (int GroupIdx = 0; GroupIdx < 4; ++GroupIdx)
		{
			float Fuel = Groups[GroupIdx].Fuel(true, true);
			for (int j = 0; j < 4; ++j)
			{
				// Transfer Fuel & coins
				if (Groups[GroupIdx].Objects[j].FuelScored > 0)
					BaseFuel += Groups[GroupIdx].Objects[j].FuelScored;
				Groups[GroupIdx].Objects[j].FuelScored = 0;
				if (Groups[GroupIdx].Objects[j].FuelWin > 0)
					BaseFuel += Groups[GroupIdx].Objects[j].FuelWin;
				Groups[GroupIdx].Objects[j].FuelWin = 0;
				if (Groups[GroupIdx].Objects[j].CoinsScored > 0)
				{
					int BaseCoinsPrev = BaseCoins;
					BaseCoins += Groups[GroupIdx].Objects[j].CoinsScored;
				}
				Groups[GroupIdx].Objects[j].CoinsScored = 0;
				Groups[GroupIdx].Objects[j].BombersDestroyed = 0;
			}

			// Transfer Air units for the clash
			if (GroupIdx != (int) (PlayerId))
			{
				Groups[(int) (PlayerId)].Objects[1].Count += Groups[GroupIdx].Objects[1].Count;
				Groups[GroupIdx].Objects[1].Count = 0;
				Groups[(int) (PlayerId)].Objects[2].Count += Groups[GroupIdx].Objects[2].Count;
				Groups[GroupIdx].Objects[2].Count = 0;
			}
			Groups[GroupIdx].Reason = ClashReason.Unknown;
		}
	}

	/// <summary>
	/// Clamps the count to what the home group holds and refunds the full unit cost at the current
	/// level into BaseFuel; it always returns true.
	/// </summary>
	public bool SellUnits(TdObject ObjectType, int Count)
	{
		if (Groups[(int) (PlayerId)].Objects[(int) (ObjectType)].Count < Count)
			Count = Groups[(int) (PlayerId)].Objects[(int) (ObjectType)].Count;
		float Price = TdGameParamDef.UnitCost(ObjectType, ObjectLevels[(int) (ObjectType)]) * Count;
		BaseFuel += (Price);
		Groups[(int) (PlayerId)].Objects[(int) (ObjectType)].Count -= Count;
		return true;
	}

	/// <summary>
	/// Clamps the purchase so the total stays within MaxUnitCount: with a maximum of 20 and 18
	/// held, a request for 5 buys 2. Affordability is checked against total Fuel, but the price is
	/// taken from BaseFuel.
	/// </summary>
	public bool BuyUnits(TdObject ObjectType, int Count)
	{
		if (UnitCount(ObjectType) + Count > TdGameParamDef.MaxUnitCount)
			Count = TdGameParamDef.MaxUnitCount - UnitCount(ObjectType);
		if (Count == 0)
			return false;
		float Price = TdGameParamDef.UnitCost(ObjectType, ObjectLevels[(int) (ObjectType)]) * Count;
		if (Price > Fuel)
			return false;
		BaseFuel -= (Price);
		Groups[(int) (PlayerId)].Objects[(int) (ObjectType)].Count += Count;
		return true;
	}

	/// <summary>
	/// ManageLosesInfo must run first, because it returns the loss ratio that ManageSuperpower uses
	/// and clears the loss counters.
	/// </summary>
	public void InitNewWave(TdGameState world, TdFinishCondition Condition, int WaveId)
	{
		float Loses = ManageLosesInfo();		
		CalcCriticalBonus(world);
		ManageSuperpower(WaveId, Loses);
		if (Condition == TdFinishCondition.BuildRocket)
			RecalculateRocketParts();

	}

    /// <summary>
    /// A player below 75% of the four-player average gets a bonus of 1 − value/limit. Example: a
    /// total of 400 gives a limit of 75, so a value of 30 gives a bonus of 0.6. The lost-coins
    /// bonus decays by 0.1 per call and drops to 0 once it is at or below 0.1.
    /// </summary>
    public void CalcCriticalBonus(TdGameState world)
    {
        if (world.PlayerActive(PlayerId) == false)
        {
            DefenceCriticalBonus = 0.0f;
            LostCoinsCriticalBonus = 0.0f;
            return;
        }

		float PlayerValue = this.PlayerValue();
		int i;
		float AllPlayerValue = 0;
		for (i = 0; i < 4; i++)
			AllPlayerValue += world.PlayerObjects[i].PlayerValue();

        // have only 75% of avg
		float criticalBonusLimit = (AllPlayerValue * 0.75f) / 4;
		if (PlayerValue < criticalBonusLimit)
			DefenceCriticalBonus = 1 - (PlayerValue/criticalBonusLimit);
		else
			DefenceCriticalBonus = 0;

		if (LostCoinsCriticalBonus > TdPlayerDef.DecreaseLostCoinsCriticalBonus)
		{
			LostCoinsCriticalBonus -= TdPlayerDef.DecreaseLostCoinsCriticalBonus;
		}
		else if (LostCoinsCriticalBonus > 0)
		{
			LostCoinsCriticalBonus = 0;
		}
    }

	/// <summary>
	/// Computes losses ÷ (remaining + losses): 6 remaining and 2 lost give 0.25, and it returns 0
	/// when both are zero. It also clears both loss counters.
	/// </summary>
	private float ManageLosesInfo()
	{
		int allUnits = 0;
		int allLoses = 0;
		foreach (Group G in Groups)
		{
			foreach (MonoGroup m in G.Objects)
			{
				allUnits += m.Count;
				allLoses += m.CountLost;
				m.CountLost = 0;
				m.CountLostCritical = 0;

			}
		}

        if (allUnits + allLoses == 0)
            return 0.0f;
        return (allLoses / (float)(allUnits + allLoses));
    }

	public void AssignExtraSuperpower(TdSuperpower Superpower)
	{
		// None is ignored so that it never enters the queue.
		if (Superpower == TdSuperpower.None)
			return;

		ExtraSuperpowerQueue.Add(Superpower);
	}
		
	/// <summary>
	/// Pushes the power to every group and records its last valid wave.
	/// </summary>
	bool StartSuperpower(TdSuperpower Power, int LimitWaveId)
	{
		ActiveSuperpower = Power;
		foreach (Group G in Groups)
			G.SetSuperpower(ActiveSuperpower);
		SuperpowerValidLimit = LimitWaveId; //Power is valid till LimietWaveId
		SuperpowerActive = true;
		return true;
	}

	/// <summary>
	/// Charge grows only while the power is neither ready nor active. Each wave adds the loss ratio
	/// ÷ SuperpowerLosesLimit plus a fixed increase. A running power ends once WaveId passes its
	/// limit.
	/// </summary>
	public void ManageSuperpower(int WaveId, float LastRoundLoses)
	{
        if (TestPlayer())
			SuperpowerReady = 1.1f;
		else if ((!IsSuperpowerReadyToUse()) && (!IsSuperpowerActive()))
		{
			float oldVal = SuperpowerReady;
            SuperpowerReady += LastRoundLoses / TdGameParamDef.SuperpowerLosesLimit + TdGameParamDef.SuperpowerWaveIncrease;
		}

		if (IsSuperpowerActive() && (WaveId > SuperpowerValidLimit) && (SuperpowerValidLimit > 0))
		{
			TdSuperpower OldSuperpower = ActiveSuperpower;
			ActiveSuperpower = TdSuperpower.None;
			foreach (Group G in Groups)
				G.SetSuperpower(ActiveSuperpower);
			SuperpowerValidLimit = -1;
			SuperpowerActive = false;
		}
	}

	// Superpower interface
    public bool HasSuperpower(TdSuperpower Power)
    {
        return (Power == ActiveSuperpower);
    }

	public TdSuperpower SuperpowerForUser(out int SuperpowerLength)
	{
		// Casts PlayerType straight to TdSuperpower, so the two enums' numeric values must
		// correspond.
		TdSuperpower Power = (TdSuperpower) PlayerType;
		SuperpowerLength = GetSuperpowerLength(Power);
		return Power;
	}

	public float GetSuperpowerReady()
	{
		// A queued superpower always reports full charge.
		if (ExtraSuperpowerQueue.Count > 0)
			return 1.0f;
		else
			return SuperpowerReady;
	}

	public int GetSuperpowerLength(TdSuperpower Power)
	{
		switch (Power)
		{
			case TdSuperpower.AttackConfusion:
				return 5;

			case TdSuperpower.ArtileryDoubleShot:
				return 5;

			default:
				return 1;
		}
	}

	public bool IsSuperpowerReadyToUse()
	{
		return ((SuperpowerReady >= 0.99f) || (ExtraSuperpowerQueue.Count > 0));
	}
		
	/// <summary>
	/// A queued power starts first, even while another is active. The player's own power needs no
	/// active power and full charge, and it resets the charge. Example: length 5 started at wave 3
	/// has limit 7 and expires in ManageSuperpower at wave 8.
	/// </summary>
	public bool ActivateSuperpower(int ActWaveId)
	{
		if (ExtraSuperpowerQueue.Count > 0)
		{
			StartSuperpower(ExtraSuperpowerQueue[0], ActWaveId + GetSuperpowerLength(ExtraSuperpowerQueue[0]) - 1);
			ExtraSuperpowerQueue.RemoveAt(0);
			return true;
		}

		if ((!SuperpowerActive) && (SuperpowerReady >= 0.99f))
		{
			int SuperpowerLength;
			StartSuperpower(SuperpowerForUser(out SuperpowerLength), ActWaveId + SuperpowerLength - 1);
			SuperpowerReady = 0;
			return true;
		}
		return false;
	}
		
	public bool IsSuperpowerActive()
	{
		return SuperpowerActive;
	}


	/// <summary>
	/// The priority is the active power, then the head of the queue, then the player's own type.
	/// </summary>
	public TdSuperpower GetActualSuperpower()
	{
		if (ActiveSuperpower != TdSuperpower.None)
			return ActiveSuperpower;

		if (ExtraSuperpowerQueue.Count > 0)
			return ExtraSuperpowerQueue[0];

		int jm;
		return SuperpowerForUser(out jm);
	}
}
