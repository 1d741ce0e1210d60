using UnityEngine;

/// <summary>
/// The level upgrade offers of an upgrade panel, one per unit type and one for the factory.
/// </summary>
public class GuiUpgradeButtons : MonoBehaviour
{
    public GuiUpgradeButton FactoryLevel;
    public GuiUpgradeButton FightersLevel;
    public GuiUpgradeButton BombersLevel;
    public GuiUpgradeButton ArtileryLevel;

    /// <summary>
    /// Returns the offer for a type, or null for a type that has none.
    /// </summary>
    public GuiUpgradeButton GetButton(TdObject type)
    {
        switch (type)
        {
            case TdObject.tdoFactory:
                return FactoryLevel;
            case TdObject.tdoFighter:
                return FightersLevel;
            case TdObject.tdoBomber:
                return BombersLevel;
            case TdObject.tdoArtilery:
                return ArtileryLevel;
        }
        return null;
    }

    public void SetLevelFor(int level, TdObject type)
    {
        GuiUpgradeButton button = GetButton(type);
        if (button != null)
            button.SetLevel(level);
    }
}
