/*
 * Models what share of a group one clash destroys, as a probability over 11 equal buckets of the
 * range 0 to 1. InitClashDistribution normalizes the weights into ClashSource, the base copy, and
 * ClashLoosesProb, the working copy, and derives SourceCoeff from them. GetLoosePercent has
 * NormalizedSum rebuild the working copy from ClashSource for the level bonus, may narrow it with
 * LowerRandom, then draws a bucket and returns a fraction in [0,1]. Each result drawn is added to
 * the totals behind AvgDestroy.
 */
using System;
using System.Security;

public class TdClashDef
{
  const int ClashDistributionSize = 11;
  int sampleCount;
  float SumDestroy;
  float LevelBonusPower = 0.5F;
  float[] ClashLoosesProb = new float[ClashDistributionSize];
  float[] ClashSource = new float[ClashDistributionSize];
  float[] SourceCoeff = new float[ClashDistributionSize];

  System.Random Random = new System.Random();

  public TdClashDef()
  {
  }
  public void TdClashAlgorithm()
  {
    LevelBonusPower = 0.5F;
  }
  public float AvgDestroy()
  {
    return SumDestroy/sampleCount;
  }
  public bool InitClashDistribution(float[] values, float LevelChange)
  {
    LevelBonusPower = LevelChange;
    ClashLoosesProb = values;
    NormalizeDistribution();
    return ValidateClashDistribution();
  }
  void NormalizeDistribution()
  {
    int i;
    float sum = 0;
    for (i=0; i<ClashDistributionSize; i++)
    {
      sum += ClashLoosesProb[i];
    }
    for (i=0; i<ClashDistributionSize; i++)
    {
      // Weights {1,2,3,4,5,6,2,1,1,1,1} sum to 27, so bucket 0 gets 1/27, about 0.037.
      ClashLoosesProb[i] = ClashLoosesProb[i] / sum;
      ClashSource[i] = ClashLoosesProb[i];
    }

    sum = 0;
    for (i=0;i<ClashDistributionSize;i++)
    {
      // sum becomes the mean loss fraction with each bucket taken at its centre, (i+0.5)/11;
      // SourceCoeff then adds it to the bucket index before dividing by 11.
      sum += (ClashSource[i] * (i + .5F) / ClashDistributionSize);
    }

    for (i = 0; i < ClashDistributionSize; i++)
    {
      SourceCoeff[i] = (i + sum) / ClashDistributionSize;
    }
  }
  bool ValidateClashDistribution()
  {
    int i;
    float sum = 0F;

    for(i = 0; i < ClashDistributionSize; i++)
    {
      sum += ClashLoosesProb[i];
    }

    return sum > 0.99F && sum < 1.01F;
  }
  public float AvgDistribution(float LevelBonus = 0, int LowIndex = 0, int HighIndex = ClashDistributionSize - 1)
  {
    float res = 0;

    // Zero bonus reads the base copy; otherwise NormalizedSum first rebuilds the working copy, and
    // dividing by its total turns the weights back into probabilities.
    if (LevelBonus == 0)
    {
      for (int i = LowIndex; i <= HighIndex; i++)
      {
        res += ClashSource[i]*SourceCoeff[i];
      }
      return res;
    }
    float NS = NormalizedSum(LevelBonus);
    
    for (int i = LowIndex; i <= HighIndex; i++)
    {
      res += (ClashLoosesProb[i]/NS) * SourceCoeff[i];
    }
    return res;    
  }
  float LowerRandom(float RandomLevel, float LevelBonus)
  {
    float AvgLosses = AvgDistribution(LevelBonus, 0, ClashDistributionSize-1);
    float AvgDelta = (float)1 / ClashDistributionSize;
    float sum = 0;

    for(int i = 0; i < ClashDistributionSize; i++)
    {
      // Keeps full weight only for buckets whose start i/11 lies in (AvgLosses - 1/11, AvgLosses]
      // and multiplies the rest by RandomLevel; with AvgLosses 0.4 only bucket 4 (0.364) is kept.
      if ((float)i / ClashDistributionSize <= AvgLosses - AvgDelta)
        ClashLoosesProb[i] *= RandomLevel;
      else if ((float)i / ClashDistributionSize > AvgLosses) 
        ClashLoosesProb[i] *= RandomLevel;
      sum += ClashLoosesProb[i];
    }
    return sum;
  }
  float NormalizedSum(float AttackerLevelBonus)
  {
    float sum = 0;
    int i;
    float AvgDef = AvgDistribution(0);
    float coeff, coeff2;
    // With LevelBonusPower 0.2 and a bonus of 2 this is 1 - 0.8^2 = 0.36: a positive bonus moves
    // AvgQuota 36% of the way from the base average toward 1, a negative one cuts it by 36%, and
    // zero leaves it unchanged.
    float LevelBase = 1 - (float)Math.Pow(1 - LevelBonusPower, Math.Abs(AttackerLevelBonus));
    float AvgQuota;
    if(AttackerLevelBonus > 0) 
      AvgQuota = LevelBase * (1 - AvgDef) + AvgDef;    
    else
      AvgQuota = ( 1 - LevelBase )* AvgDef;
    
    if (AttackerLevelBonus < 0)
    {
      float x1 = ClashSource[0];
      float y1 = SourceCoeff[0];
      float x2 = ClashSource[1];
      float y2 = SourceCoeff[1];
      float x3 = ClashSource[2];
      float y3 = SourceCoeff[2];
      // Solves for coeff so that the SourceCoeff-weighted average, with the three lowest buckets
      // weighted 4, 3 and 2 times coeff, equals AvgQuota.
      coeff = (AvgQuota * ((x1 + x2 + x3) - 1) + AvgDistribution(0, 3, ClashDistributionSize - 1)) / (4 * x1 * (AvgQuota - y1) + 3 * x2 * (AvgQuota - y2) + 2 * x3 * (AvgQuota - y3));

      if (coeff > 0)
      {
        sum += ClashLoosesProb[0] = ClashSource[0] * 4 * coeff;
        sum += ClashLoosesProb[1] = ClashSource[1] * 3 * coeff;
        sum += ClashLoosesProb[2] = ClashSource[2] * 2 * coeff;
        for (i = 3; i < ClashDistributionSize; i++)
        {
          ClashLoosesProb[i] = ClashSource[i];
          sum += ClashSource[i];  
        }                                
      }
      else
      {
        // Fallback scales bucket 0 alone to reach AvgQuota; a negative answer is replaced by 1000,
        // which gives bucket 0 a large share.
        coeff = (AvgDistribution(0, 1, ClashDistributionSize - 1) + AvgQuota * (x1 - 1)) / (AvgQuota * x1 - x1 * y1);
        if (coeff < 0) coeff = 1000;
        sum += ClashLoosesProb[0] = ClashSource[0] * coeff;
        for (i = 1; i < ClashDistributionSize; i++)
        {
          ClashLoosesProb[i] = ClashSource[i];
          sum += ClashSource[i];
        }
      }
    }
    else
    {
      float x1 = ClashSource[ClashDistributionSize - 1];
      float y1 = SourceCoeff[ClashDistributionSize - 1];
      float x2 = ClashSource[ClashDistributionSize - 2];
      float y2 = SourceCoeff[ClashDistributionSize - 2];
      float x3 = ClashSource[ClashDistributionSize - 3];
      float y3 = SourceCoeff[ClashDistributionSize - 3];
      coeff2 = (AvgQuota * ((x1 + x2 + x3) - 1) + AvgDistribution(0, 0, ClashDistributionSize - 4)) / (4 * x1 * (AvgQuota - y1) + 3 * x2 * (AvgQuota - y2) + 2 * x3 * (AvgQuota - y3));
      if (coeff2 > 0)
      {
        sum += ClashLoosesProb[ClashDistributionSize - 1] = ClashSource[ClashDistributionSize - 1] * 4 * coeff2;
        sum += ClashLoosesProb[ClashDistributionSize - 2] = ClashSource[ClashDistributionSize - 2] * 3 * coeff2;
        sum += ClashLoosesProb[ClashDistributionSize - 3] = ClashSource[ClashDistributionSize - 3] * 2 * coeff2;
        for (i = 0; i < ClashDistributionSize - 3; i++)
        {
          ClashLoosesProb[i] = ClashSource[i];
          sum += ClashSource[i];
        }                                
      }
      else
      {
        coeff2 = (AvgDistribution(0, 0, ClashDistributionSize - 2) + AvgQuota * (x1 - 1)) / (AvgQuota * x1 - x1 * y1);
        if (coeff2 < 0) coeff2 = 1000;
        sum += ClashLoosesProb[ClashDistributionSize - 1] = ClashSource[ClashDistributionSize - 1] * coeff2;
        for (i = 0; i < ClashDistributionSize - 1; i++)
        {
          ClashLoosesProb[i] = ClashSource[i];
          sum += ClashSource[i];
        }
      }
    }  
    return sum;
  }
  public float GetLoosePercent(float AttackerLevelBonus, bool CalcHighPrec = true, int RandomResult = ClashDistributionSize - 1)
  {
    int i;
    float sum = 0;
    float res;
    float resid;
    float NS = NormalizedSum(AttackerLevelBonus);

    // Below 10 the LowerRandom total replaces NS, because LowerRandom rescales the working copy
    // again.
    if (RandomResult < ClashDistributionSize - 1)
    {
      NS = LowerRandom((float)(RandomResult) / (ClashDistributionSize - 1), AttackerLevelBonus);
    }

    float rnd = 0.5F;
    if (RandomResult != 0)
      rnd = (float)Random.NextDouble();
    rnd *= NS;
    for (i = 0; i < ClashDistributionSize; i++)
    {
      sum += ClashLoosesProb[i];
      if (sum >= rnd)
      {
        break;
      }
    }
    // Float rounding can leave the running sum just under rnd, and the last bucket is then taken.
    if (i >= ClashDistributionSize)
        i = ClashDistributionSize - 1;
    resid = sum - ClashLoosesProb[i];
    if (CalcHighPrec == true)
    {
      // The inner call makes its own fresh draw and also adds itself to sampleCount and
      // SumDestroy.
      resid = GetLoosePercent(AttackerLevelBonus, false, RandomResult);
    }
    else
    {
      // Linear position of rnd within bucket i, from 0 at its lower edge to 1 at its upper edge.
      resid = (rnd - resid) / (sum - resid);
    }
    // Bucket 4 with 0.5 inside it gives 4.5/11, about 0.41.
    res = (i + resid) / ClashDistributionSize;
    sampleCount++;
    SumDestroy += res;
    A.ssert(res >= 0 && res <= 1, "Result of clash beyond bounds: " + res);
    return res;
  }
}
