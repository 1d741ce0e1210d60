/// <summary>
/// Attacker, since it causes defender losses
/// </summary>
// rectify array size if increased element count!!! 
public class TdClashAlgorithm
{	
  /// <summary>
  /// Passed as RandomResult to TdClashDef.GetLoosePercent: 10, the bucket count minus one, draws
  /// from the whole reshaped distribution, lower values scale down buckets away from the average,
  /// and 0 fixes the draw at half the total weight.
  /// </summary>
  private static int _RandomResultLevel = 10;

  public static int RandomResultLevel
  {
    get {return _RandomResultLevel;} 
    set {_RandomResultLevel = value;}
  }
  /// <summary>
  /// FIRST [ATTACKER] / SECOND [DEFENDER]
  /// </summary>
  public TdClashDef[,] ClashesDef = new TdClashDef[4, 4];
  
  public static TdClashAlgorithm Instance = new TdClashAlgorithm();
  
  public TdClashAlgorithm()
  {
    // Each call gives attacker, defender, the per-level shift strength and 11 relative weights for
    // loss buckets one eleventh wide; the weights need not sum to 1, as TdClashDef normalizes
    // them.
    InitClashDef(TdObject.tdoFighter, TdObject.tdoFighter, 0.2F, new float[] { 1, 2, 3, 4, 5, 6, 2, 1, 1, 1, 1 });
    InitClashDef(TdObject.tdoFighter, TdObject.tdoBomber, 0.2F, new float[] { 1, 1.2F, 1.4F, 1.6F, 1.8F, 2, 4, 6, 10, 5, 1 });
    InitClashDef(TdObject.tdoFighter, TdObject.tdoArtilery, 0.003F, new float[] { 1000, 3, 2, 1, 0.5F, 0.3F, 0.1F, 0.1F, 0.05F, 0.05F, 0.0001F });
    InitClashDef(TdObject.tdoBomber, TdObject.tdoFighter, 0.25F, new float[] { 10, 25, 6, 4, 3, 2, 1.8F, 1.6F, 1.4F, 1.2F, 1 });
    InitClashDef(TdObject.tdoArtilery, TdObject.tdoFighter, 0.1F, new float[] { 1, 1.1F, 1.2F, 2, 3, 4, 4, 5, 7, 10, 80 });

    // DEFENDER = BOMBER !
    InitClashDef(TdObject.tdoArtilery, TdObject.tdoBomber, 0.2F, new float[] { 0.7F, 1, 1.2F, 1.5F, 2.5F, 4, 2.5F, 1.5F, 1.2F, 1, 0.7F });
    // DEFENDER = ARTILERY !
    InitClashDef(TdObject.tdoBomber, TdObject.tdoArtilery, 0.2F, new float[] { 2, 35, 20, 6, 4, 3, 2, 1.5F, 1.2F, 1, 1 });
  }
  public static float GetLoosePercent(TdObject Attacker, TdObject Defender, int AttackerLevelBonus = 0)
  {
    if (TdClashAlgorithm.Instance.ClashesDef[(int)Attacker, (int)Defender] == null)
    {
      return 0;
    }
    float bonus;
    if ((Attacker == TdObject.tdoArtilery && Defender == TdObject.tdoBomber) || (Attacker == TdObject.tdoBomber && Defender == TdObject.tdoArtilery))
    {
      // Artillery-bomber pairs in either direction count half the level bonus, so a bonus of 3
      // becomes 1.5.
      bonus = (float)AttackerLevelBonus / 2;
    }
    else
    {
      bonus = AttackerLevelBonus;
    }
    // true makes the position inside the chosen bucket come from a second draw rather than from
    // interpolation.
    return (float)TdClashAlgorithm.Instance.ClashesDef[(int)Attacker, (int)Defender].GetLoosePercent(bonus, true, RandomResultLevel);
  }
  public static float AvgHit(TdObject Attacker, TdObject Defender, int AttackerLevelBonus) {
    return (float)TdClashAlgorithm.Instance.ClashesDef[(int)Attacker, (int)Defender].AvgDistribution(AttackerLevelBonus);
  }
  private void InitClashDef(TdObject Attacker, TdObject Defender, float LevelChange, float[] Distribution)
  {
    TdClashDef ClashDef = new TdClashDef();
    ClashDef.InitClashDistribution(Distribution, LevelChange);
    ClashesDef[(int)Attacker, (int)Defender] = ClashDef;
  }
  /// <summary>
  /// Indexed by unit type and only read here.
  /// </summary>
  public static int[] StatCriticalCount = new int[4];
  public static string GetStat()
  {
    return Instance.Stat();
  }
  public string Stat()
  {
    int i;
    int j;
    string res = ""; 
    for (i = 0; i < 4; i++)
    {
      res += ((TdObject)i).ToString() + " Critical hit: " + StatCriticalCount[i] + "\r\n";
    }                                         

    for (i = 0; i < 4; i++)
      for (j = 0; j < 4; j++)
        if (ClashesDef[i, j] != null)
        {
          // AvgDestroy divides by the sample count, so a pair that was never drawn shows NaN.
          res += "Attack " + ((TdObject)i).ToString() + " vs " + ((TdObject)j).ToString() + " avg result: " + ClashesDef[i, j].AvgDestroy() + "\r\n";
        }
    return res;                           
  }
}
