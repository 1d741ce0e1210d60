/*
 * Serves icon textures for each player color and unit type from inspector-filled arrays. A static
 * Instance is set in the constructor and cleared in OnDestroy only while it is still the current
 * one, so both getters need a live manager.
 */
using UnityEngine;

public class UnitIconsManager : MonoBehaviour
{
    private static UnitIconsManager Instance = null;
    public Texture2D[] BlueUnitsIcons = new Texture2D[4];
    public Texture2D[] RedUnitsIcons = new Texture2D[4];
    public Texture2D[] GreenUnitsIcons = new Texture2D[4];
    public Texture2D[] YellowUnitsIcons = new Texture2D[4];
    public Texture2D[] InsigniaUnitsIcons = new Texture2D[4];

    public UnitIconsManager()
    {
        Instance = this;
    }

    /// <summary>
    /// Each array is indexed by (int)ObjectType; any color other than the four listed returns null.
    /// </summary>
    public static Texture2D GetIconFor(PlayerColor Color, TdObject ObjectType)
    {
        switch (Color)
        {
            case PlayerColor.Blue:
                return Instance.BlueUnitsIcons[(int) ObjectType];
            case PlayerColor.Red:
                return Instance.RedUnitsIcons[(int) ObjectType];
            case PlayerColor.Green:
                return Instance.GreenUnitsIcons[(int) ObjectType];
            case PlayerColor.Yellow:
                return Instance.YellowUnitsIcons[(int) ObjectType];
        }

        return null;
    }

    /// <summary>
    /// Insignia icons depend only on unit type, not on color.
    /// </summary>
    public static Texture2D GetInsigniaFor(TdObject ObjectType)
    {
        return Instance.InsigniaUnitsIcons[(int) ObjectType];
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            DebugLayer.SendLog("[OnDestroy] UnitIconsManager", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }
}
