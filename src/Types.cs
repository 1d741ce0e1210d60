/// <summary>
/// Integer codes for the four object kinds, 0 to 3, with ObjectMax one past the last so it can size
/// arrays indexed by these codes.
/// </summary>
public class tdo
{
    public const int Factory = 0;
    public const int Fighter = 1;
    public const int Bomber = 2;
    public const int Artilery = 3;
    public const int ObjectMax = 4;
};

public class PlayerInfo
{
    public int FightersLost = 0;
    public int BombersLost = 0;
    public int ArtileryLost = 0;

    public int FightersLostCritical = 0;
    public int BombersLostCritical = 2;
    public int ArtileryLostCritical = 0;

    public int CoinsEarned = 0;
    public float FuelEarned = 0;

    public int InitCoins = 0;
    public float InitFuel = 0;

    public float Power = 123;

    /// <summary>
    /// Builds a tab-separated two-line summary of losses, earnings and Power. The critical-loss
    /// counts and starting values are not part of it.
    /// </summary>
    public string Info()
    {
        return "Fighters lost: " + FightersLost + "\tBombers lost: " + BombersLost + "\tArtilery lost: " + ArtileryLost
            + "\r\nCoins earned: "+CoinsEarned+"\tFuel earned: "+FuelEarned + "\tPower: "+Power;
    }
}
