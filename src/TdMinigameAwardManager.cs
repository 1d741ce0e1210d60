 /// <summary>
 /// Rolls an award for each of eight minigames once per wave: either a single superpower for the
 /// winner, or coins for all four places varied around the default payout. GetMinigameAward then
 /// copies the chosen minigame's award, indexed by (int)Minigame, into the caller's arrays.
 /// </summary>
 public class TdMinigameAwardManager
 {
     public class MinigameAward
     {
         public int[] Coins = new int[4] {0, 0, 0, 0};
         public TdSuperpower[] Superpowers = new TdSuperpower[4];
     };

   
     /// <summary>
     /// The wave the current awards were rolled for. It is -1 before the first roll, and repeated
     /// calls for the same wave keep the existing awards.
     /// </summary>
     public int ForWave = -1;

     public MinigameAward[] Awards = new MinigameAward[8];
     public TdMinigameAwardManager()
     {
        for (int i = 0; i < 8; ++i)
        {
            Awards[i] = new MinigameAward();
        }
        
     }

     public void GenerateAwards(int WaveId, int[] DefaultCoins)
     {
        if (WaveId == ForWave)
        {
            return;
        }
        ForWave = WaveId;
        float superpowerChance = 0.5f;
        float minSuperPowerChance = 0.005f;
        if (WaveId < 100)
        {
            // The superpower chance rises linearly from 0.005 toward 0.5 at wave 100: wave 50
            // gives 0.005 + 0.5 * 0.495 = 0.2525.
            superpowerChance = minSuperPowerChance + WaveId / 100.0f * (superpowerChance - minSuperPowerChance);
        }
        bool forceSgs = false;
        
        if(forceSgs)
        {
            superpowerChance = 1; //for debug purposes
        }
        string log = string.Empty;
        for (int i=0; i<8; ++i)
        {
            if(TdGameState.GetRandom() < superpowerChance)
            {
                //superpower for the minigame
                if(forceSgs)
                {
                    Awards[i].Superpowers[0] = TdSuperpower.CriticBomber;
                }
                else
                {
                    // Picks the superpower by truncating TdGameState.GetRandom() * 10; the other
                    // places get no coins and no superpower.
                    Awards[i].Superpowers[0] = (TdSuperpower) ( (int) (TdGameState.GetRandom()*10));
                }
                for (int j = 0; j < 4; ++j)
                {
                    Awards[i].Coins[j] = 0;
                    if (j > 0)
                    {
                        Awards[i].Superpowers[j] = TdSuperpower.None;
                    }
                }
                log += Awards[i].Superpowers[0] + ",";
            }
            else
            {
                //coins
                for (int j = 0; j < 4; ++j)
                {
                    //swing factor
                    float f = DefaultCoins[j];
                    // Each place's coins come from TdClashProcess.MoreLess with bounds of 0.7 and
                    // 1.3 times the default, rounded by adding 0.5 before truncation.
                    Awards[i].Coins[j] = (int)(0.5f + TdClashProcess.MoreLess(f, f*0.7f, f*1.3f, false));
                    Awards[i].Superpowers[j] = TdSuperpower.None;
                }
                log += Awards[i].Coins[0] + ",";
            }
        }
     }

     public void GetMinigameAward(int WaveId, Minigame ForMinigame, ref int[] Coins, ref TdSuperpower[] Superpower)
     {
        A.ssert(WaveId == ForWave, "trying to get minigame award for wrong Waveid");
        for(int i = 0; i < 4; ++i)
        {
            Coins[i] = Awards[(int)ForMinigame].Coins[i];
            Superpower[i] = Awards[(int)ForMinigame].Superpowers[i];
        }
     }
 }
