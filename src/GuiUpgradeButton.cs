using UnityEngine;

/// <summary>
/// One offer on a corner's upgrade panel: the next level of a unit type (or the factory), an amount
/// of fuel for coins, or a rocket part. Exactly one of UnitType, Fuel and Part names the offer.
/// </summary>
public class GuiUpgradeButton : CornerButton
{
    /// <summary>
    /// The fuel offers, in the order of TdGameParamDef.FuelPerCoin's options (500, 1000, 2000 and
    /// 5000 fuel), so the value is the option id.
    /// </summary>
    public enum FuelType
    {
        None = -1,
        Small,
        Medium,
        Big,
        Huge
    }

    public GuiUpgradePanel Panel;
    public TdObject UnitType = TdObject.tdoNone;
    public FuelType Fuel = FuelType.None;
    public TdRocket.RocketPart Part = TdRocket.RocketPart.None;

    /// <summary>
    /// The level of a unit offer or the fuel amount of a fuel offer.
    /// </summary>
    public TextMesh Label;
    public TextMesh Price;

    public override void OnTouch()
    {
        if (Panel.Visible && TowerDefense.IsHumanPlayer(Panel.Corner.Color))
            Panel.OnButtonClick(this);
    }

    /// <summary>
    /// Shows the level reached and the price of the next one; the game prices no upgrade from
    /// level 0.
    /// </summary>
    public void SetLevel(int level)
    {
        SetTexts(level.ToString(), level == 0 ? "" : TdGameParamDef.UpgradeCost(UnitType, level + 1).ToString());
    }

    public void SetOffer(string label, string price)
    {
        SetTexts(label, price);
    }

    private void SetTexts(string label, string price)
    {
        if (Label != null)
            Label.text = label;
        if (Price != null)
            Price.text = price;
    }
}
