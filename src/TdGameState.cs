/*
 * Holds the shared state of a four-player game: per-player objects and optional AI controllers,
 * both indexed by player color, plus the finish condition, the wave counter and the coin, time and
 * minigame-award managers. SetRunCondition sets up a run. Each InitNewWave then adds factory
 * output and any minigame coins. BeginPhase3, GetClashStartObjects, SetClashResultObjects and
 * FinishPhase3 build clash inputs from the players' groups and write the results back, and
 * CheckShouldFinish polls for the end of the game. Every construction bumps a static serial
 * counter, and VerifyMySerialId asserts that the instance in use is the most recently built one. A
 * single static Random serves all instances and all random choices.
 */
using System;
using System.Security.Cryptography;

public class TdGameState
{
    public const int PlayerCount = 4;
    public const int ObjectTypeCount = 4;
    /// <summary>
    /// Starts at 0 and is raised by InitNewWave before anything else runs, so the first wave has id
    /// 1.
    /// </summary>
    public int WaveId = 0;
    /// <summary>
    /// Only WinOneCoin and TimeLimit are polled by CheckFinish; BuildRocket and BombCoinsLimit end
    /// through SignalFinish calls in the buy methods.
    /// </summary>
    public TdFinishCondition FinishCondition;
    /// <summary>
    /// Player whose coins reaching zero ends a WinOneCoin game successfully.
    /// </summary>
    public PlayerColor FinishConditionPlayer;
    /// <summary>
    /// Meaning depends on FinishCondition: the bomb price for BombCoinsLimit, the base rocket part
    /// cost for BuildRocket, or the game time for TimeLimit.
    /// </summary>
    public int FinishValue = 0;
    /// <summary>
    /// Static, so it is shared by every game state instance, and the last SetRunCondition call
    /// wins.
    /// </summary>
    public static SelectMinigameMode MinigameMode;
    /// <summary>
    /// Set only by SignalFinish and cleared by SetRunCondition; FinishSuccess is read only while
    /// Finished is true.
    /// </summary>
    bool Finished = false;
    bool FinishSuccess = false;
    /// <summary>
    /// Each constructor call increments it, so it always equals the number of instances built so
    /// far.
    /// </summary>
    private static int ActSerialId = 0;         // static for all game objects
    /// <summary>
    /// Copy of ActSerialId taken at construction; a mismatch with the static counter means a newer
    /// instance exists.
    /// </summary>
    int InstanceSerialId = 0;                              // for this game state instance
    /// <summary>
    /// Also drives GetRandom, RandomSuperpower, the minigame place shuffle, random selector choice
    /// and confusion redirects, so they all consume one shared sequence.
    /// </summary>
    static Random Random = new Random();
    /// <summary>
    /// Set true by FinishPhase3 and false by InitNewWave, so a save taken between them tells the
    /// restore path that a new wave must be started.
    /// </summary>
    public bool SaveGoesToNextRound = false;

    // ====================================================================================
    // AddFactoryOutput
    // ====================================================================================
    public void AddFactoryOutput(bool AddCoins)
    {
        // Coins are clamped after the round bonus is added, so a negative balance is lifted to
        // zero rather than only reduced. Inactive players are skipped entirely and get no factory
        // output.
        VerifyMySerialId("AddFactoryOutput");
        CheckFinish();
        for (int i = 0; i < PlayerCount; i++)
        {
            if (!PlayerActive((PlayerColor)i))
                continue;
            // With WaveId starting at 0 and InitNewWave incrementing first, the bonus is skipped
            // only on the very first wave.
            if (WaveId != 1)                // dont add coins for first round
            {
                PlayerObjects[i].Coins += TdGameParamDef.ConstCoinsEachRound;
            }
            if (PlayerObjects[i].Coins < 0)
                PlayerObjects[i].Coins = 0;
            PlayerObjects[i].AddFactoryOutput();
        }
        // The award step needs both the caller's flag and a minigame reported by StartMinigame;
        // otherwise only the per-player output above is applied.
        if (!AddCoins)
            return;
        if (!StartMinigame())
            return;
        int[] TdCoins = new int[PlayerCount];
        TdSuperpower[] TdLosedSuperpowers = new TdSuperpower[PlayerCount];
        Minigame minigame = Minigame.Archery;
        GetMinigameAward(minigame, ref TdCoins, ref TdLosedSuperpowers);
        // The first award table is kept unless its first-place coins are zero; then later
        // minigames are tried in enum order up to Count. The post-increment fetches the
        // current minigame before advancing, so Archery is fetched a second time before the loop
        // moves on.
        while (TdCoins[0] == 0 && minigame < Minigame.Count)
            GetMinigameAward(minigame++, ref TdCoins, ref TdLosedSuperpowers);
        // random place
        int NewFirstPlace = (int)(Random.NextDouble() * PlayerCount);
        // Swapping places 0 and 1, and separately places 2 and 3, each with probability one half,
        // blurs the award order within the top pair and within the bottom pair without mixing the
        // pairs.
        if (Random.NextDouble() < 0.5)          // change order of places?
        {
            int t = TdCoins[0];
            TdCoins[0] = TdCoins[1];
            TdCoins[1] = t;
        }
        if (Random.NextDouble() < 0.5)
        {
            int t = TdCoins[2];
            TdCoins[2] = TdCoins[3];
            TdCoins[3] = t;
        }
        // Places are handed out cyclically starting at a random player. For example, with
        // NewFirstPlace 2, player 2 gets TdCoins[0], player 3 gets [1], player 0 gets [2] and
        // player 1 gets [3]. An inactive player's share is dropped, not passed on, because the
        // index advances regardless.
        for (int i = 0; i < PlayerCount; i++)
        {
            if (PlayerActive((PlayerColor)NewFirstPlace))
                PlayerObjects[NewFirstPlace].AddEarnedCoins(TdCoins[i]);
            NewFirstPlace = (NewFirstPlace + 1) % PlayerCount;
        }
        // superpowers no longer got from minigame
    }
    // ====================================================================================
    // Reset
    // ====================================================================================
    public void InitNewGamePlayers()
    {
        // Active players get the parameter defaults; inactive ones are zeroed, so they hold no
        // coins or fuel for the rest of the game.
        foreach (TdPlayerDef p in PlayerObjects)
        {
            if (PlayerActive(p.PlayerId))
            {
                p.Coins = TdGameParamDef.InitialCoins;
                p.Fuel = TdGameParamDef.InitialFuel;
            }
            else
            {
                p.Coins = 0;
                p.Fuel = 0;
            }
        }
    }
    // ====================================================================================
    // bomb & rocket
    // ====================================================================================
    public TdGameTimeManager GetGameTimeManager() { return GameTimeManager; }
    /// <summary>
    /// Uses FinishValue directly, so the bomb price is fixed for the whole run by SetRunCondition.
    /// </summary>
    public int BombCost()
    {
        return FinishValue;
    }
    /// <summary>
    /// The price comes from the player's own rocket, which SetRunCondition seeded with default part
    /// costs.
    /// </summary>
    public int RocketElementCost(PlayerColor Player, TdRocket.RocketPart ElementId)
    {
        return PlayerObjects[(int)Player].Rocket.GetActualPartCost(ElementId);
    }
    /// <summary>
    /// Nothing changes when the player lacks coins. A successful purchase that completes the rocket
    /// signals a successful finish immediately.
    /// </summary>
    public bool BuyRocketElement(PlayerColor Player, TdRocket.RocketPart ElementId)
    {
        int Cost = RocketElementCost(Player, ElementId);
        bool Result = false;
        if (PlayerObjects[(int)Player].Coins >= Cost)
        {
            PlayerObjects[(int)Player].Coins -= Cost;
            PlayerObjects[(int)Player].Rocket.MarkPartIdBought(ElementId);
            if (PlayerObjects[(int)Player].Rocket.AreAllPartsBought())
                SignalFinish(true);
            Result = true;
        }
        return Result;
    }
    /// <summary>
    /// Refused outright unless the game runs under BombCoinsLimit; a successful purchase ends the
    /// game with success.
    /// </summary>
    public bool BuyBomb(PlayerColor Player)
    {
        if (FinishCondition != TdFinishCondition.BombCoinsLimit)
            return false;
        if (PlayerObjects[(int)Player].Coins >= BombCost())
        {
            PlayerObjects[(int)Player].Coins -= BombCost();
            SignalFinish(true);
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Factories always yield 100. Other units yield 20 scaled by 1.1 to the power of the average
    /// level minus the given level, with the average taken over all four players. For example,
    /// levels summing to 8 give an average of 2, so Level 1 yields 22 and Level 3 about 18.18.
    /// </summary>
    public float UpgradeProfit(TdObject UnitType, int Level)
    {
        if (UnitType == TdObject.tdoFactory)
            return 100.0f;
        int Count = 0;
        foreach (TdPlayerDef p in PlayerObjects)
            Count += p.UnitLevel(UnitType);
        double AveLevel = ((double)Count) / PlayerCount;
        float Profit = 20.0f * ((float)System.Math.Pow(1.1, AveLevel - Level));
        return Profit;
    }
    // ====================================================================================
    // run
    // ====================================================================================
    public void SetRunCondition(TdFinishCondition Condition,        // win first level
        int FinishValue,                                            // coins, bomb cost
        SelectMinigameMode Minigame,                                // minigame mode for game
        PlayerColor ForPlayer)                                      // for FinishCondition
    {
        // Resets the selector so that the first GetSelectorPlayer call of the run starts from
        // NoPlayer.
        A.Write("Set run condition - starting game", 2);
        FinishCondition = Condition;
        FinishConditionPlayer = ForPlayer;
        this.FinishValue = FinishValue;
        MinigameMode = Minigame;
        CoinManager.SetupStartWave();
        LastSelectorPlayer = PlayerColor.NoPlayer;

        // Part costs grow by a factor of 1.5 each, truncated by integer division. FinishValue 100
        // gives 100, 150, 225 and 337.
        if (Condition == TdFinishCondition.BuildRocket)
        {
            foreach (TdPlayerDef p in PlayerObjects)
            {
                p.Rocket.SetDefaultPartCost(TdRocket.RocketPart.FirstElem, FinishValue);
                p.Rocket.SetDefaultPartCost(TdRocket.RocketPart.Capsule, (FinishValue*3)/2);
                p.Rocket.SetDefaultPartCost(TdRocket.RocketPart.Engines, (FinishValue * 9) / 4);
                p.Rocket.SetDefaultPartCost(TdRocket.RocketPart.PowerModule, (FinishValue * 27) / 8);
            }
        }
        else if (Condition == TdFinishCondition.TimeLimit)
            GameTimeManager.SetGameTime(FinishValue);
        // Clears any finish left from a previous run so that CheckShouldFinish starts fresh.
        Finished = false;
    }
    /// <summary>
    /// Stores the result, so each call advances the sequence for ManualSeq mode.
    /// </summary>
    public PlayerColor GetSelectorPlayer()
    {   // return next according to minigame selection mode
        LastSelectorPlayer = CalcNextSelectorPlayer(LastSelectorPlayer);
        return LastSelectorPlayer;
    }
    /// <summary>
    /// ManualSeq steps to the next color and wraps from ColorCount back to Red. Randomize draws
    /// uniformly from the four players and may repeat. NoMiniGames, and any mode not listed, leaves
    /// the previous selector unchanged.
    /// </summary>
    private PlayerColor CalcNextSelectorPlayer(PlayerColor ActSelectorPlayer)
    {
        switch (MinigameMode)
        {
            case SelectMinigameMode.ManualSeq:
                ActSelectorPlayer++;
                if (ActSelectorPlayer == PlayerColor.ColorCount)
                    ActSelectorPlayer = PlayerColor.Red;
                break;
            case SelectMinigameMode.ManualWeakest:
                ActSelectorPlayer = FindWeakestPlayer();
                break;
            case SelectMinigameMode.NoMiniGames:
                break;
            case SelectMinigameMode.Randomize:
                ActSelectorPlayer = (PlayerColor)((int)(Random.NextDouble() * PlayerCount));
                break;
        }
        return ActSelectorPlayer;
    }
    /// <summary>
    /// Uses a strict less-than, so ties go to the earliest player in array order; inactive players
    /// are included. The result stays NoPlayer only if every value is at least one billion.
    /// </summary>
    private PlayerColor FindWeakestPlayer()
    {
        PlayerColor MinPlayer = PlayerColor.NoPlayer;
        float MinValue = 1000000000.0f;
        foreach (TdPlayerDef Player in PlayerObjects)
        {
            if (Player.PlayerValue(true) < MinValue)
            {
                MinValue = Player.PlayerValue(true);
                MinPlayer = Player.PlayerId;
            }
        }
        return MinPlayer;
    }
    /// <summary>
    /// Success is written only when the game has finished; otherwise the caller's value is left as
    /// it was.
    /// </summary>
    public bool CheckShouldFinish(ref bool Success)
    {
        CheckFinish();
        if (Finished)
            Success = FinishSuccess;
        return Finished;
    }
    /// <summary>
    /// Can be called repeatedly; the last call decides the recorded success.
    /// </summary>
    public void SignalFinish(bool Success)
    {
        Finished = true;
        FinishSuccess = Success;
        A.Write("Signal Finish!!!", 2);
    }
    private void CheckFinish()
    {
        if (FinishCondition == TdFinishCondition.WinOneCoin)
            CheckFinishWinCoins();
        else if (FinishCondition == TdFinishCondition.TimeLimit)
            CheckFinishTimeLimit();
    }
    private void CheckFinishTimeLimit()
    {
        // Time reaching exactly zero does not end the game; it must drop below zero.
        if (GameTimeManager.GetGameTimeLeft() < 0)
            SignalFinish(false);
    }
    /// <summary>
    /// A human with any coins lost makes the run fail. That check takes precedence over the target
    /// player reaching zero coins, which otherwise makes the run succeed. A null AI entry marks a
    /// human.
    /// </summary>
    private void CheckFinishWinCoins()
    {
        bool PlayerDead = false;
        bool HumanLoose = false;
        for (int i = 0; i < PlayerCount; i++)
        {
            if (i == (int)FinishConditionPlayer)
                if (PlayerObjects[i].Coins == 0)
                    PlayerDead = true;
            if (ReferenceEquals(AIs[i], null))        // human
                if (PlayerObjects[i].Stat.CoinsLost > 0)
                    HumanLoose = true;
        }
        if (HumanLoose)
            SignalFinish(false);
        else if (PlayerDead)
            SignalFinish(true);
    }
    private void SetGameUserParams(TdGameUserParams UserParams)
    {
        _GameUserParams = UserParams;
    }
    /// <summary>
    /// Writes go through SetGameUserParams rather than setting the field directly.
    /// </summary>
    public TdGameUserParams GameUserParams
    {
        get { return _GameUserParams; }
        set { SetGameUserParams(value); }
    }
    private TdGameUserParams _GameUserParams;

    public PlayerInfo GetPlayerInfo(PlayerColor ForPlayer)
    {
        return PlayerObjects[(int)ForPlayer].GetPlayerInfo();
    }
    public int GetWaveId()
    {
        return WaveId;
    }
    /// <summary>
    /// Must run before the state is saved so that the time manager records its save point.
    /// </summary>
    public void PrepareForSave()
    {
        GameTimeManager.MarkSave();
    }
    // ====================================================================================
    // store/restore
    // ====================================================================================
    public void AfterRestoreSave()
    {
        // Restored AIs need their player object and this game state attached again before they can
        // act. The serial check asserts that the restored instance is the newest one constructed.
        VerifyMySerialId("AfterDeserialize");
        // restore ai reference to player
        for (int i = 0; i < PlayerCount; i++)
            if (AIs[i] != null)
                AIs[i].SetPlayer(PlayerObjects[i], this);
        A.Write("After restore save LastSelector = " + LastSelectorPlayer, 2);
    }
    // ====================================================================================
    // ais
    // ====================================================================================
    public TdPlayerDef[] PlayerObjects = new TdPlayerDef[PlayerCount];
    /// <summary>
    /// A null entry means the player is human; non-null entries may still be inactive through their
    /// Kind.
    /// </summary>
    public TdAI[] AIs = new TdAI[PlayerCount];
    /// <summary>
    /// Persists across saves and is logged after restore so the selection sequence can continue.
    /// </summary>
    public PlayerColor LastSelectorPlayer = PlayerColor.NoPlayer;
    public TdCoinManager CoinManager = new TdCoinManager();
    public TdGameTimeManager GameTimeManager = new TdGameTimeManager();
    public TdMinigameAwardManager MinigameAwardManager = new TdMinigameAwardManager();
    /// <summary>
    /// Static, so it is shared by every instance.
    /// </summary>
    public static TdGameParamDef ParamDef = new TdGameParamDef();

    /// <summary>
    /// Every player starts with a null AI, so a fresh state treats all four as active humans until
    /// SetAI is called.
    /// </summary>
    public TdGameState()
    {
        ActSerialId++;
        InstanceSerialId = ActSerialId;
        for (int i = 0; i < PlayerCount; i++)
        {
            PlayerObjects[i] = new TdPlayerDef((PlayerColor)i);
            AIs[i] = null;
        }
    }
    public static int GetActSerialId()
    {
        return ActSerialId;
    }
    /// <summary>
    /// Shares the static generator with every other random choice in this class.
    /// </summary>
    public static double GetRandom()                    // use this random
    {                                                   // for replayable minigames
        return Random.NextDouble();
    }
    // ====================================================================================
    // debug methods
    // ====================================================================================
    static public void VerifySerialId(int IdToVerify, string ObjectInfo = "unknown")
    {
        // Asserts that the given id matches the latest constructed state, so objects tagged with
        // an older state are reported.
        if (IdToVerify != ActSerialId)
            A.ssert(false, "Incorrect serial id = " + IdToVerify + " in object " +
                ObjectInfo+", act serial Id = "+ActSerialId);
    }
    /// <summary>
    /// Fails the assertion whenever another TdGameState has been constructed after this one.
    /// </summary>
    public void VerifyMySerialId(string ObjInfo)
    {
        if (ActSerialId != InstanceSerialId)
            A.ssert(false, "Incorrect serial id = " + InstanceSerialId + 
                " in object GameState " + ObjInfo + ", act serial Id = " + ActSerialId);
    }
    public void SetAI(TdAI AI, PlayerColor ForPlayer)
    {
        AIs[(int)ForPlayer] = AI;
    }
    public TdAI GetAI(PlayerColor Color)
    {
        return AIs[(int)Color];
    }
    /// <summary>
    /// Colors whose integer value lies outside 0 to PlayerCount-1 are never active. Humans (null
    /// AI) are always active, and AIs are active unless their Kind is Inactive.
    /// </summary>
    public bool PlayerActive(PlayerColor Color)
    {
        if (((int)Color) < 0 || ((int)Color) >= TdGameState.PlayerCount)
            return false;
        return ReferenceEquals(AIs[(int)Color], null) || 
            AIs[(int)Color].Kind != TdPlayerType.Inactive;
    }
    /// <summary>
    /// True only for a null AI entry; this does not check whether the player is inactive.
    /// </summary>
    public bool PlayerHuman(PlayerColor Color)              // human player exists
    {
        return AIs[(int)Color] == null;
    }
    /// <summary>
    /// Returns false for humans and leaves the ref arguments unchanged; otherwise the AI decides
    /// and may overwrite them.
    /// </summary>
    public bool UseAIPlanning(PlayerColor ForPlayer, int PhaseId, int PhaseCount,
        ref PlayerColor AgainstPlayer, ref int FighterCount, ref int BomberCount)
    {
        if (AIs[(int)ForPlayer] == null)
            return false;
        return AIs[(int)ForPlayer].DecidePhasePlanning(PhaseId, PhaseCount, ref AgainstPlayer, ref FighterCount, ref BomberCount);
    }
    /// <summary>
    /// All out values get neutral defaults first, because the human path returns before the AI can
    /// assign them.
    /// </summary>
    public bool UseAISpending(PlayerColor ForPlayer, int PhaseId, int PhaseCount,
        out TdObject UpgradeObjectType, out TdRocket.RocketPart RocketBuyPart, out bool BuyBomb,
        out int FighterCount, out int BomberCount, out int ArtileryCount)
    {
        UpgradeObjectType = TdObject.tdoNone;
        RocketBuyPart = TdRocket.RocketPart.None;
        BuyBomb = false;
        FighterCount = 0;
        BomberCount = 0;
        ArtileryCount = 0;
        if (AIs[(int)ForPlayer] == null)
            return false;
        return AIs[(int)ForPlayer].DecidePhaseSpending(PhaseId, PhaseCount, out UpgradeObjectType, out RocketBuyPart,
            out BuyBomb, out FighterCount, out BomberCount, out ArtileryCount);
    }
    public TdPlayerDef GetPlayerByColor(PlayerColor Color)
    {
        return PlayerObjects[(int)Color];
    }
    /// <summary>
    /// Fewer than two attackers means there is no alliance and no bonus. Otherwise the base bonus
    /// comes from the attackers' total value against the opponent's value, then is scaled by how
    /// much of this player's force is aimed at the opponent.
    /// </summary>
    public float PlayerBonusVsPlayer(PlayerColor Player, PlayerColor Opponent)
    {
        int AttackersCount = 0;
        float AttackersPower = PowerOfAttackers(Opponent, ref AttackersCount);
        if (AttackersCount <= 1)
            return 0.0f;
        float OpponentPower = PlayerObjects[(int)Opponent].PlayerValue(true);
        float BaseBonus = GetAllianceBaseBonus(AttackersCount, AttackersPower / OpponentPower);
        return CalcAttackerAllianceBonus(BaseBonus, PlayerObjects[(int)Player].Groups[(int)Opponent], PlayerObjects[(int)Player]);
    }
    /// <summary>
    /// Counts every other player that has fighters or bombers in its group aimed at the target. It
    /// adds that player's whole value, not just the value of the group.
    /// </summary>
    public float PowerOfAttackers(PlayerColor AgainsPlayer, ref int AttackersCount)
    {
        AttackersCount = 0;
        float Power = 0.0f;
        for (int i = 0; i < PlayerCount; i++)
        {
            if (i == (int)AgainsPlayer)
                continue;
            Group g = PlayerObjects[i].Groups[(int)AgainsPlayer];
            if (g.Objects[(int)TdObject.tdoFighter].Count > 0 || g.Objects[(int)TdObject.tdoBomber].Count > 0)
            {
                AttackersCount++;
                Power += PlayerObjects[i].PlayerValue(true);
            }
        }
        return Power;
    }
    /// <summary>
    /// Includes inactive players, since every entry is summed.
    /// </summary>
    public float GlobalPower()
    {
        float Power = 0.0f;
        for (int i = 0; i < PlayerCount; i++)
            Power += PlayerObjects[i].PlayerValue(true);
        return Power;
    }
    /// <summary>
    /// A ratio below 1 gives 0.6. From 1 up to the attacker count the bonus falls linearly from 0.6
    /// toward 0.2, and at or above the count it is 0. For example, 3 attackers at ratio 2 give
    /// (3-2)/2*0.4+0.2 = 0.4. With a single attacker, every ratio of 1 or more lands in the last
    /// case, so the division by zero is never reached.
    /// </summary>
    public float GetAllianceBaseBonus(int AttackerCount, float AttackerDefenderRatio)
    {
        if (AttackerDefenderRatio < 1.0f)
            return 0.6f;
        if (AttackerDefenderRatio < AttackerCount)
            return (AttackerCount - AttackerDefenderRatio) / (AttackerCount - 1.0f) * 0.4f + 0.2f;
        return 0.0f;
    }
    private Group GroupInfo(PlayerColor forPlayer, PlayerColor Direction)
    {
        return PlayerObjects[(int)forPlayer].Groups[(int)Direction];
    }
    /// <summary>
    /// Coins, fuel and the unit count are changed before checking, and they stay changed even when
    /// false is returned for a negative balance. Units land in the player's own group, which serves
    /// as the home base.
    /// </summary>
    private bool BuyObjects(PlayerColor forPlayer, float CostFuel, int CostCoin, TdObject ObjectType, int ObjectCount)
    {
        TdPlayerDef Player = PlayerObjects[(int)forPlayer];
        Player.Coins -= CostCoin;
        Player.Fuel -= CostFuel;
        Player.Groups[(int)forPlayer].Objects[(int)ObjectType].Count += ObjectCount;
        if (Player.Coins < 0)
            return false;
        if (Player.Fuel < 0)
            return false;
        return true;
    }
    public bool MoveObjectsToGroup(PlayerColor ForPlayer, PlayerColor ToGroup, PlayerColor FromGroup, int FighterCount, int BomberCount)
    {
        TdPlayerDef Player = PlayerObjects[(int)ForPlayer];
        return Player.MoveObjectsToGroup(ToGroup, FromGroup, FighterCount, BomberCount);
    }
    // ====================================================================================
    // RunGame and InitNewWave
    // ====================================================================================
    public void InitNewWave()
    {
        // The increment comes before AddFactoryOutput so that the first-wave check sees id 1. The
        // award step is asked for only when the mode is NoMiniGames.
        WaveId++;
        A.Write("Changing wave id to " + WaveId + " in game model", 2);
        AddFactoryOutput(MinigameMode == SelectMinigameMode.NoMiniGames);
        for (int i = 0; i < PlayerCount; i++)
        {
            PlayerObjects[i].InitNewWave(this, FinishCondition, WaveId);
            if (AIs[i] != null)
                AIs[i].NewWave();
        }
        SaveGoesToNextRound = false;
    }
    /// <summary>
    /// Reports the flag set by FinishPhase3 and cleared by InitNewWave.
    /// </summary>
    public bool GetRunInitNewWaveAfterRestore()
    {
        return SaveGoesToNextRound;
    }
    public void GetMinigameAward(Minigame ForMinigame, ref int[] Coins, ref TdSuperpower[] Superpower)
    {
        MinigameAwardManager.GetMinigameAward(WaveId, ForMinigame, ref Coins, ref Superpower);
    }
    /// <summary>
    /// Returns before touching either manager in NoMiniGames mode. Otherwise the coin manager fills
    /// the per-player minigame counts that the award manager then uses for this wave.
    /// </summary>
    public bool StartMinigame()
    {
        bool MinigameAdded;
        int[] MinigameCount = new int[PlayerCount];
        if (MinigameMode == SelectMinigameMode.NoMiniGames)
            return false;
        MinigameAdded = CoinManager.StartMinigame(WaveId, ref MinigameCount);
        MinigameAwardManager.GenerateAwards(WaveId, MinigameCount);
        return MinigameAdded;
    }
    /// <summary>
    /// Scales a uniform draw to [0, UseSet/SuperpowerChance) and truncates it. Values below UseSet
    /// become that superpower index and all others give None, so the chance of any superpower
    /// equals SuperpowerChance when it is at most 1. For example, UseSet 4 with chance 0.5 draws
    /// from 0 to 7, and only 0 to 3 award one.
    /// </summary>
    public static TdSuperpower RandomSuperpower(int UseSet,     // 4=set for minigame, 3=set for shops
        double SuperpowerChance)                                // Award chance coeff for each coin
    {                                                           // calculated as original/coeff)
        int Power = (int)(Random.NextDouble() * UseSet * (1.0d / SuperpowerChance));
        if (Power >= UseSet)
            return TdSuperpower.None;
        else
            return (TdSuperpower)Power;
    }
    // ====================================================================================
    // debug methods
    // ====================================================================================
    public string Diag_CriticalInfo()
    {
        // Concatenates each player's diagnostic text in array order.
        string info = string.Empty;
        foreach (TdPlayerDef p in PlayerObjects)
            info += p.Diag_CriticalInfo();
        return info;
    }
    /// <summary>
    /// Overwrites, rather than adds to, fuel, coins and the four unit counts in the player's home
    /// group; groups aimed at other players are untouched.
    /// </summary>
    public void InitPlayerWithObjects(PlayerColor ForPlayer, 
                                      int FactoryCount, int FighterCount, int BomberCount, int ArtileryCount, 
                                      float Fuel, int Coins)
    {
        TdPlayerDef Player = PlayerObjects[(int)ForPlayer];
        Player.Fuel = Fuel;
        Player.Coins = Coins;
        Player.Groups[(int)ForPlayer].Objects[(int)TdObject.tdoFactory].Count = FactoryCount;
        Player.Groups[(int)ForPlayer].Objects[(int)TdObject.tdoFighter].Count = FighterCount;
        Player.Groups[(int)ForPlayer].Objects[(int)TdObject.tdoBomber].Count = BomberCount;
        Player.Groups[(int)ForPlayer].Objects[(int)TdObject.tdoArtilery].Count = ArtileryCount;
    }

    // ====================================================================================
    // confusion attack hack
    // ====================================================================================
    public void BeginPhase3()
    {
        // Players are processed in index order, so an earlier defender's confusion redirects
        // happen before a later player's clash info is cleared and checked.
        for (int i = 0; i < PlayerCount; i++)
        {
            PlayerObjects[i].ClearClashInfo();
            CheckConfusionAttack(i);
        }
    }
    /// <summary>
    /// Applies only when player i holds AttackConfusion, and only to other players whose group
    /// aimed at i is not empty. A draw of floor(r*2.5) gives 0 or 1 with probability 0.4 each and 2
    /// with probability 0.2. A 2 leaves the attack in place.
    /// </summary>
    private void CheckConfusionAttack(int i)
    {
        if (!PlayerObjects[i].HasSuperpower(TdSuperpower.AttackConfusion))
            return;
        for (int up = 0; up < PlayerCount; up++)
        {
            if (up == i)
                continue;
            if (!PlayerObjects[up].Groups[i].Empty())
            {
                int NewPlace = (int)(GetRandom() * 2.5);
                if (NewPlace == 2)
                {
                    A.Write("Using superpower " + TdSuperpower.AttackConfusion + " for " + ((PlayerColor)i) +
                        ", leaving attack target for player " + ((PlayerColor)up), 2);
                }
                else
                {
                    int Target = (i + 1) % PlayerCount;
                    // Walks the colors cyclically from the one after i, skipping i and the
                    // attacker. It stops at the first valid target for NewPlace 0, or at the
                    // second for NewPlace 1. For example, with i=1 and up=3, NewPlace 0 picks 2,
                    // while NewPlace 1 passes 2, skips 3 and picks 0.
                    while (true)                                                // shift target NewPlace times up counting
                    {                                                           // skipping ourself and attacker
                        if (Target != i && Target != up && NewPlace == 0)
                            break;
                        if (Target != i && Target != up && NewPlace == 1)
                            NewPlace--;
                        Target = (Target + 1) % 4;
                    }
                    A.Write("Using superpower " + TdSuperpower.AttackConfusion + " for " + ((PlayerColor)i) +
                        ", changing attack for player " + ((PlayerColor)up) + " to " + ((PlayerColor)Target), 2);
                    // Merges the group the attacker aimed at i into its group for the new target.
                    PlayerObjects[up].Groups[Target].AddGroup(PlayerObjects[up].Groups[i], true);
                }
            }
        }
    }
    /// <summary>
    /// Units return to base before the clash info is filled in, and the flag marks that the next
    /// restore must begin a new wave.
    /// </summary>
    public void FinishPhase3()
    {
        CollectToBase();
        for (int i = 0; i < PlayerCount; i++)
            PlayerObjects[i].FillClashInfo();
        SaveGoesToNextRound = true;
    }
    public void CollectToBase()
    {
        for (int i = 0; i < PlayerCount; i++)
        {
            PlayerObjects[i].CollectToBase();
        }
    }
    // ====================================================================================
    // apply superpowers for clash
    // ====================================================================================
    private void ApplySuperpowerForClash(Group ClashGroup, TdPlayerDef ForPlayer, bool Defender)
    {
        // Kamikaze and ThieftBomber raise bomber level by 5 only for attacking groups.
        // CriticBomber and CriticAttacker both set a critical bonus for bombers only, and
        // ExtraLevel raises every unit type by 5 on either side.
        if (ClashGroup.HasSuperpower(TdSuperpower.Kamikaze) ||
            ClashGroup.HasSuperpower(TdSuperpower.ThieftBomber))
        {
            if (!Defender)
            {
                foreach (MonoGroup mg in ClashGroup.Objects)
                {
                    if (mg.Type == TdObject.tdoBomber)
                        mg.Level += 5;
                }
            }
        }
        if (ClashGroup.HasSuperpower(TdSuperpower.CriticBomber))
            ClashGroup.SetCriticalBonus(TdObject.tdoBomber, 1.0f, true);
        if (ClashGroup.HasSuperpower(TdSuperpower.CriticAttacker))
            ClashGroup.SetCriticalBonus(TdObject.tdoBomber, 0.6f, true);
        if (ClashGroup.HasSuperpower(TdSuperpower.ExtraLevel))
        {
            foreach (MonoGroup mg in ClashGroup.Objects)
                mg.Level += 5;
        }
    }
    // ====================================================================================
    // create struct for clash phase
    // ====================================================================================
    public TdClashParticip GetClashStartObjects(PlayerColor ForPlayer)
    {
        // Works on copies of the groups, so the players' stored groups stay untouched until
        // SetClashResultObjects writes the results back.
        TdPlayerDef Defender = PlayerObjects[(int)ForPlayer];
        TdClashParticip Result = new TdClashParticip();
        // defender
        Result.Defender = new Group().CopyFrom(Defender.Groups[(int)ForPlayer], null, true);
        // The assertion checks that copying kept the defender's fuel total.
        Result.Defender.Reason = ClashReason.Defender; 
        A.ssert(Result.Defender.Fuel(true,true) == Defender.Groups[(int)ForPlayer].Fuel(true, true), 
            "Fuel after copy not equal");
        Result.BaseCoins = Defender.BaseCoins;
        Result.BaseFuel = Defender.BaseFuel;
        Result.ClashDivide = new DivideManager();
        // Critical hits are disabled in WinOneCoin games.
        Result.PerformCritical = FinishCondition != TdFinishCondition.WinOneCoin;
        // attackers
        PlayerColor AttackerColor;
        // Sums each attacker's whole player value, which is compared with the defender's value for
        // the alliance bonus.
        float PowerSum = 0;                                     // for DefenceCriticalBonus calculation
        int AttackerCount = 0;
        for (AttackerColor = PlayerColor.Red; AttackerColor < PlayerColor.ColorCount; AttackerColor++)
        {
            if (AttackerColor == ForPlayer)
                continue;
            TdPlayerDef Attacker = PlayerObjects[(int)AttackerColor];
            Group Direction = new Group().CopyFrom(Attacker.Groups[(int)ForPlayer], null, true);
            if (!Direction.Empty())
            {
                Direction.ClearLoses();
                Direction.SetCriticalBonus(TdObject.tdoAll, 0.0f, false);
                Direction.SetForceBonus(Attacker.ForceBonus);
                Result.Attackers.Add(Direction);
                if (AIs[(int)AttackerColor] != null)
                    AIs[(int)AttackerColor].AttackConfirmed(WaveId, ForPlayer);
                PowerSum += Attacker.PlayerValue(true);
                AttackerCount++;
                ApplySuperpowerForClash(Direction, Attacker, false);
            }
        }
        // calculate DefenceCriticalBonus
        float DefenceBonus = (Defender.DefenceCriticalBonus + Defender.LostCoinsCriticalBonus);
        // The defender's critical bonus combines its defence bonus and the bonus earned from
        // earlier coin losses. It is set before superpowers are applied, so superpower bonuses are
        // not wiped.
        Result.Defender.SetCriticalBonus(TdObject.tdoAll, DefenceBonus, false);
        Result.Defender.SetForceBonus(Defender.ForceBonus);
        ApplySuperpowerForClash(Result.Defender, Defender, true);
        // calculate AllianceBonus - checked if there is more than one attacker
        float DefPower = Defender.PlayerValue(true);
        float BaseCriticalBonus = GetAllianceBaseBonus(AttackerCount, PowerSum / DefPower);
        if (AttackerCount > 1)
            if (BaseCriticalBonus > 0)
                foreach (Group g in Result.Attackers)
                {
                    g.SetCriticalBonus(TdObject.tdoAll,
                        CalcAttackerAllianceBonus(BaseCriticalBonus, g, GetPlayerByColor(g.Owner)), true);
                    if (g.GetCriticalBonus(TdObject.tdoFighter) > 0)
                        A.Write("Critical bonus for attacker " + g.Owner + " for fighters: " + g.GetCriticalBonus(TdObject.tdoFighter), 2);
                    if (g.GetCriticalBonus(TdObject.tdoBomber) > 0)
                        A.Write("Critical bonus for attacker " + g.Owner + " for bombers: " + g.GetCriticalBonus(TdObject.tdoBomber), 2);
                }
        if (Defender.DefenceCriticalBonus + Defender.LostCoinsCriticalBonus > 0)
            A.Write("Defender " + ForPlayer + " with extra critical bonus: " + (Defender.DefenceCriticalBonus + Defender.LostCoinsCriticalBonus).ToString("F2"), 3);
        return Result;
    }
    /// <summary>
    /// Scales the base bonus by the share of the player's fighters and bombers sent in this group.
    /// Artillery counts one tenth, rounded down by integer division. For example, base 0.4, a group
    /// of 6, and a player with 10 fighters and bombers plus 25 artillery gives 0.4*6/12 = 0.2.
    /// </summary>
    private float CalcAttackerAllianceBonus(float BaseCriticalBonus, Group AttackGroup, TdPlayerDef AttackPlayer)
    {
        int AttackCount = AttackGroup.Objects[(int)TdObject.tdoBomber].Count + AttackGroup.Objects[(int)TdObject.tdoFighter].Count;
        int PlayerCount = AttackPlayer.UnitCount(TdObject.tdoBomber, UnitSumType.Count) + AttackPlayer.UnitCount(TdObject.tdoFighter, UnitSumType.Count)
            + AttackPlayer.UnitCount(TdObject.tdoArtilery, UnitSumType.Count) / 10;
        float NewBonus = BaseCriticalBonus * AttackCount / PlayerCount;
        return NewBonus;
    }
    /// <summary>
    /// Records the fractional loss plus 0.1 as the defender's next critical bonus. For example,
    /// base coins 200 dropping to 150 loses 50, giving 0.25 + 0.1 = 0.35. No change at all is made
    /// when nothing was lost.
    /// </summary>
    private void DefenderLostCoins(TdPlayerDef Defender, int NewCoinsCount)
    {
        int Lost = Defender.BaseCoins - NewCoinsCount;
        if (Lost == 0)
            return;
        float Experience = Lost / ((float)Defender.BaseCoins);
        Defender.Stat.CoinsLost += Lost;
        Defender.BaseCoins = NewCoinsCount;
        Defender.LostCoinsCriticalBonus = Experience + 0.1f;
    }
    // ====================================================================================
    // save clash results from local structures to game model
    // ====================================================================================
    public void SetClashResultObjects(TdClashParticip ClashResult, bool final = false)
    {
        // The defender's fuel loss is added to its stats before BaseFuel is replaced, since the
        // old value is needed for the difference.
        TdPlayerDef Defender = GetPlayerByColor(ClashResult.Defender.Owner);
        Defender.Groups[(int)ClashResult.Defender.Owner].CopyFrom(ClashResult.Defender, Defender.Stat, false);
        DefenderLostCoins(Defender, ClashResult.BaseCoins);
        Defender.Stat.FuelLost += Defender.BaseFuel - ClashResult.BaseFuel;
        Defender.BaseFuel = ClashResult.BaseFuel;
        foreach (Group res in ClashResult.Attackers)            // not params : some information is stored
        {
            // Each result goes back into the owner's group for the stored direction, and the
            // assertion checks that the two directions agree.
            TdPlayerDef p = PlayerObjects[(int)res.Owner];
            Group g = p.Groups[(int)res.Direction];
            // Smart and dumb attack statistics are counted only on the final write, so
            // intermediate updates during a clash do not count an attack twice.
            if (final)
            {
                if (res.Reason == ClashReason.Smart)
                {
                    p.Stat.SmartAttackSaldo += res.ClashSaldo();
                    p.Stat.SmartAttackCount++;
                }
                else if (res.Reason == ClashReason.Dumb)
                {
                    p.Stat.DumbAttackSaldo += res.ClashSaldo();
                    p.Stat.DumbAttackCount++;
                }
            }
            A.ssert(g.Direction == res.Direction, "Inccorect group position");
            g.CopyFrom(res, PlayerObjects[(int)res.Owner].Stat, false);
        }
    }
    /// <summary>
    /// Lists each ordered pair of different players where the first has fighters or bombers in its
    /// group aimed at the second.
    /// </summary>
    public string AttackSummary()
    {
        int pFrom;
        int pTo;
        string Summary = string.Empty;
        for (pFrom = 0; pFrom < PlayerCount; pFrom++)
            for (pTo = 0; pTo < PlayerCount; pTo++)
            {
                if (pTo == pFrom)
                    continue;
                int Fighters = PlayerObjects[pFrom].UnitCountForGroup(TdObject.tdoFighter, (PlayerColor)pTo, 0);
                int Bombers = PlayerObjects[pFrom].UnitCountForGroup(TdObject.tdoBomber, (PlayerColor)pTo, 0);
                if (Fighters > 0 || Bombers > 0)
                    Summary += "Player " + PlayerObjects[pFrom].Name() + " selected to attack " + 
                        PlayerObjects[pTo].Name() + " with " + Fighters + " fighters and " 
                        + Bombers + " bombers\r\n";
            }
        return Summary;
    }
    // ====================================================================================
    // testing methods
    // ====================================================================================
    public static string ClashStateInfo(TdClashParticip ClashState)
    {
        // The defender comes first, then one line per attacker, each labeled with its owner.
        string info = string.Empty;
        info += "Defenders:\t" + GroupInfoStr(ClashState.Defender, true, false);
        foreach (Group Attacker in ClashState.Attackers)
            info += "\r\nAttackers:\t" + GroupInfoStr(Attacker, true, false);
        return info;
    }
    /// <summary>
    /// Shows count and level for fighters, bombers and artillery, then both Fuel variants, with the
    /// owner and direction prefixes optional.
    /// </summary>
    public static string GroupInfoStr(Group g, bool OwnerName, bool DirectionName)
    {
        return (OwnerName ? g.Owner.ToString() + "\t" : string.Empty) + (DirectionName ? g.Direction.ToString() + "\t" : string.Empty)
            + "Fighters: " + g.Objects[(int)TdObject.tdoFighter].Count + "(" + g.Objects[(int)TdObject.tdoFighter].Level + ")\t" +
            "Bombers: " + g.Objects[(int)TdObject.tdoBomber].Count + "(" + g.Objects[(int)TdObject.tdoBomber].Level + ")\t" +
            "Artilery: " + g.Objects[(int)TdObject.tdoArtilery].Count + "(" + g.Objects[(int)TdObject.tdoArtilery].Level + ")\t" +
            "Fuel: " + g.Fuel(true, false) + "(" + g.Fuel(false, true) + ")";
    }
    /// <summary>
    /// The player's own group is printed as the base; every other group is printed with its
    /// direction.
    /// </summary>
    public string PlayerInfoStr(PlayerColor ForPlayer)
    {
        TdPlayerDef p = PlayerObjects[(int)ForPlayer];
        string Result = "Player: " + p.Name() + "\tFuel: " + p.Fuel + "\tCoins: " + p.Coins + "\tValue: " + p.PlayerValue(true)
            + "\r\nBase\t\t" + GroupInfoStr(p.Groups[(int)ForPlayer], false, false);
        for (int i = 0; i < (int)PlayerColor.ColorCount; i++)
        {
            if (i == (int)ForPlayer)
                continue;
            Result += "\r\nGroup " + GroupInfoStr(p.Groups[i], false, true);
        }
        return Result + "\r\n" + p.Stat.Info() + "\r\n";
    }
    /// <summary>
    /// Samples 30000 loss fractions into 11 buckets of width 0.1. The +0.1 keeps values such as 0.3
    /// that land just under a tenth in the intended bucket, and a fraction of 1 lands in bucket 10.
    /// </summary>
    public string ModuleClashTest(TdObject Attacker, TdObject Defender, int LevelBonus)
    {
        string Result = Attacker.ToString() + " vs. " + Defender.ToString() + "\r\n";
        int i;
        int[] Count = new int[11];
        int RealCount = 0;
        float Avg = 0.0f;
        for (i = 0; i < 30000; i++)
        {
            Count[(int)(TdClashAlgorithm.GetLoosePercent(Attacker, Defender, LevelBonus) * 10 + 0.1)]++;
        }
        for (i = 0; i < 11; i++)
        {
            Result += Count[i].ToString() + "\t";
            RealCount += Count[i];
            // The average uses each bucket's lower edge, i/10, rather than the exact sampled
            // values.
            Avg += Count[i] * (i / 10.0f);
        }
        return Result + "\tavg: " + (Avg / RealCount).ToString();
    }
    /// <summary>
    /// Runs the histogram for six fixed attacker and defender pairings at one level bonus.
    /// </summary>
    public string ModuleTest(int LevelBonus)
    {
        return ModuleClashTest(TdObject.tdoFighter, TdObject.tdoFighter, LevelBonus) + "\r\n"
            + ModuleClashTest(TdObject.tdoFighter, TdObject.tdoBomber, LevelBonus) + "\r\n"
            + ModuleClashTest(TdObject.tdoBomber, TdObject.tdoFighter, LevelBonus) + "\r\n"
            + ModuleClashTest(TdObject.tdoArtilery, TdObject.tdoFighter, LevelBonus) + "\r\n"
            + ModuleClashTest(TdObject.tdoArtilery, TdObject.tdoBomber, LevelBonus) + "\r\n"
            + ModuleClashTest(TdObject.tdoBomber, TdObject.tdoArtilery, LevelBonus) + "\r\n";
    }
    /// <summary>
    /// Both bounds are inclusive, giving one histogram line per bonus.
    /// </summary>
    public string LevelBonusTest(TdObject Attacker, TdObject Defender, int BonusMin, int BonusMax)
    {
        string Result = string.Empty;
        for (int Bonus = BonusMin; Bonus <= BonusMax; Bonus++)
            Result += "Bonus = " + Bonus + "\t" + ModuleClashTest(Attacker, Defender, Bonus) + "\r\n";
        return Result;
    }
    /// <summary>
    /// Lists unit costs for levels 1 through 10.
    /// </summary>
    public string UnitCost(TdObject UnitType)
    {
        string Result = "Cost for " + UnitType.ToString() + "\r\n";
        for (int i = 1; i <= 10; i++)
            Result += i + ": " + TdGameParamDef.UnitCost(UnitType, i).ToString() + "\r\n";
        return Result + "\r\n";
    }
    /// <summary>
    /// Lists upgrade costs for levels 2 through 10.
    /// </summary>
    public string UpgradeCost(TdObject UnitType)
    {
        string Result = "Upgrade for " + UnitType.ToString() + "\r\n";
        for (int i = 2; i <= 10; i++)
            Result += i + ": " + TdGameParamDef.UpgradeCost(UnitType, i).ToString() + "\r\n";
        return Result + "\r\n";
    }
    /// <summary>
    /// Prints every unit type's costs first, then every unit type's upgrades.
    /// </summary>
    public string UpgradeInfo()
    {
        return UnitCost(TdObject.tdoFactory) + UnitCost(TdObject.tdoFighter) + UnitCost(TdObject.tdoBomber)
             + UnitCost(TdObject.tdoArtilery) + UpgradeCost(TdObject.tdoFactory) + UpgradeCost(TdObject.tdoFighter)
             + UpgradeCost(TdObject.tdoBomber) + UpgradeCost(TdObject.tdoArtilery);
    }
    /// <summary>
    /// Lists every player in array order, whether active or not.
    /// </summary>
    public string GetPlayerValueString(bool IncludeCoins)
    {
        string Result = string.Empty;
        for (int i = 0; i < PlayerCount; i++)
            Result += PlayerObjects[i].Name() + " value: " + PlayerObjects[i].PlayerValue(IncludeCoins) + "\r\n";
        return Result;
    }
} 
