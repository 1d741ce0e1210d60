/// <summary>
/// Builds a coin pot for minigames across waves, decides on which waves a minigame runs, and sets
/// what each finishing place wins. SetupStartWave must run first so the wave counters start before
/// wave 1. StartMinigame then adds coins for every wave passed and pays out the pot when a minigame
/// starts.
/// </summary>
public class TdCoinManager
{
    public int CoinsAccumulated = TdGameParamDef.BaseWinCoins;
    public bool RunMinigames;
    public int CoinsForWaveId;
    public int LastRunWaveId;
    public bool StartForWave = false;


    public TdCoinManager()
    {
    }

    public void SetupStartWave()
    {
        CoinsForWaveId = 1 - TdGameParamDef.MinigamesEachRound;
        LastRunWaveId = 1 - TdGameParamDef.MinigamesEachRound;
    }

    void UpdateCoinsForWave(int NewWaveId, ref int ActualWaveId, ref int Coins)
    {
        while (ActualWaveId < NewWaveId)
        {
            // The pot starts over once the wave on which the last minigame ran is passed.
            if (ActualWaveId == LastRunWaveId)
            {
                Coins = 0;
            }
            ActualWaveId++;
            // With the defaults, wave 3 adds 5 + (3 - 1) * 1 = 7 coins.
            int CoinsForWave = TdGameParamDef.BaseWinCoins + (int)((ActualWaveId - 1) * TdGameParamDef.CoinsGrowthEachRound);
            Coins += CoinsForWave;
        }
    }

    public void SetRunMinigames(bool Run)
    {
        RunMinigames = Run;
    }


    public bool StartMinigame(int WaveId, ref int[] WinCoins)
    {
        A.ssert(WinCoins.Length == 4, string.Empty);
        
        // A repeated call for the same wave keeps the earlier decision and pays the same pot.
        if (WaveId != CoinsForWaveId)
        {
            UpdateCoinsForWave(WaveId, ref CoinsForWaveId, ref CoinsAccumulated);
            
            // A positive interval of 2 runs on waves 1, 3, 5 and so on. Otherwise a minigame runs
            // on wave 1, on any wave more than 4 after the last run, or when
            // TdGameState.GetRandom() * 5 is below 1.
            if (TdGameParamDef.MinigamesEachRound > 0)
            {
                StartForWave = (WaveId - 1) % TdGameParamDef.MinigamesEachRound == 0;
            }
            else
            {
                if (WaveId == 1)
                {
                    StartForWave = true;
                }
                else if (WaveId - LastRunWaveId > 4)
                {
                    StartForWave = true;
                }
                else
                {
                    StartForWave = TdGameState.GetRandom() * 5 < 1;
                }
            }
        }
        if (StartForWave)
        {
            WinCoins[0] = CoinsAccumulated;
            // Lower places get the pot scaled by their share of WinCoinsPerPosition[0], using
            // integer division: a pot of 20 pays 20, 8, 4 and 2.
            WinCoins[1] = (CoinsAccumulated * TdGameParamDef.WinCoinsPerPosition[1]) / TdGameParamDef.WinCoinsPerPosition[0];
            WinCoins[2] = (CoinsAccumulated * TdGameParamDef.WinCoinsPerPosition[2]) / TdGameParamDef.WinCoinsPerPosition[0];
            WinCoins[3] = (CoinsAccumulated * TdGameParamDef.WinCoinsPerPosition[3]) / TdGameParamDef.WinCoinsPerPosition[0];
            LastRunWaveId = WaveId;
        }
        else
        {
            WinCoins[0] = WinCoins[1] = WinCoins[2] = WinCoins[3] = 0;
        }
        return StartForWave;
    }
}
