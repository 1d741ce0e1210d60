/// <summary>
/// Accumulates one player's clash results, partly filled by Group.CopyFrom from before-and-after
/// group differences, and formats them as text in Info.
/// </summary>
public class TdPlayerStat
{
    public float FuelScored = 0;
    public int CoinsScored = 0;
    public int CoinsLost = 0;
    public int FightersLost = 0;
    public int BombersLost = 0;
    public int ArtileryLost = 0;
    public float FuelLost = 0;
    public float FuelWin = 0;
    /// <summary>
    /// Group.CopyFrom adds the later group's bomber total here, not a difference.
    /// </summary>
    public int BombersDestroyed = 0;
    public int SmartAttackCount = 0;
    public float SmartAttackSaldo = 0;
    public int DumbAttackCount = 0;
    public float DumbAttackSaldo = 0;
    public int AttackCount = 0;
    public int CriticalCount = 0;
    public float AllCriticalSum = 0;

    public string Info()
    {
        // Average critical chance is AllCriticalSum / AttackCount and actual frequency is
        // CriticalCount / AttackCount, both built from MonoGroup.SignalCritical totals.
        return "Fighters lost: " + FightersLost +
                "\tBombers lost: " + BombersLost +
                "\tArtilery lost: " + ArtileryLost +
                "\tCoins lost " + CoinsLost +
                "\r\nFuel scored: " + FuelScored + "(" + FuelWin + ")" +
                "\tCoins scored: " + CoinsScored +
                "\tFuel lost: " + FuelLost +
                "\tBombers lost bombed: " + BombersDestroyed +
                "\r\nSmart attack: " + SmartAttackSaldo + "(" + SmartAttackCount + ")" +
                "\tDumb attack: " + DumbAttackSaldo + "(" + DumbAttackCount +
                "\r\nAttack count: " + AttackCount + ", avg critical chance: " + (AllCriticalSum / AttackCount) + ", actual critical freq: " + (CriticalCount / (float)AttackCount) + ")";
    }
}
