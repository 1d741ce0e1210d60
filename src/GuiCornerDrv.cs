using UnityEngine;

/// <summary>
/// The driver's seat of a corner: the avatar with its ready button, the player's name, the fuel,
/// coins and factory production labels, and the superpower bar.
/// </summary>
public class GuiCornerDrv : MonoBehaviour
{
    public GuiCorner Corner;
    public GuiReadyButton ReadyButton;
    public TextMesh FuelNo;
    public TextMesh CoinsNo;
    public TextMesh NameLabel;
    public TextMesh FactoryProduction;
    public SuperPower SuperPowerButton;
    public UILabel SuperPowerName;

    /// <summary>
    /// The superpower button learns its corner here, as nothing else hands it over.
    /// </summary>
    private SuperPower Power
    {
        get
        {
            SuperPowerButton.Corner = Corner;
            return SuperPowerButton;
        }
    }

    #region ready

    public bool IsReady()
    {
        return ReadyButton.IsReady();
    }

    public void SetUnready()
    {
        ReadyButton.SetUnReady();
    }

    #endregion

    #region labels

    /// <summary>
    /// Fuel and coins are shown as whole numbers, the fraction cut off.
    /// </summary>
    public void SetFuel(float fuel)
    {
        FuelNo.text = ((int)fuel).ToString();
    }

    public void SetCoins(float coins)
    {
        CoinsNo.text = ((int)coins).ToString();
    }

    public void SetName(string name)
    {
        if (NameLabel != null)
            NameLabel.text = name;
    }

    /// <summary>
    /// Fuel the factory adds each wave, e.g. "+200".
    /// </summary>
    public void SetFactoryProduction(float production)
    {
        if (FactoryProduction != null)
            FactoryProduction.text = "+" + ((int)production).ToString();
    }

    #endregion

    #region superpower

    public void SetSuperPowerActive()
    {
        Power.SuperPowerBarGlow();
    }

    /// <summary>
    /// Fills the bar with the player's superpower charge (full at 1); an active power shows its
    /// remaining length instead.
    /// </summary>
    public void SetSuperPowerBar(PlayerColor color)
    {
        TdPlayerDef player = GameState.GetState().GetPlayerByColor(color);
        Power.FillSuperPowerBar(Mathf.Clamp01(player.GetSuperpowerReady()));
    }

    public void SetSuperPowerName(string name)
    {
        if (SuperPowerName != null)
            SuperPowerName.text = name;
    }

    public void HideSuperPowerLabel()
    {
        Power.HideLabel();
    }

    public bool IsSuperPowerActivated()
    {
        return Power.IsSuperPowerActivated();
    }

    public bool IsSuperPowerFilled()
    {
        return Power.IsSuperPowerFilled();
    }

    public GameObject GetSuperPowerButton()
    {
        return Power.gameObject;
    }

    #endregion
}
