using UnityEngine;
using System.Collections;

/// <summary>
/// A corner's purchase panel, opened over the planet in the spending phase: unit and factory
/// levels for coins (the coins button), fuel for coins (the fuel button) and rocket parts (the
/// rocket button). Computer players' purchases are shown on it through ClickCourutine.
/// </summary>
public class GuiUpgradePanel : MonoBehaviour
{
    public GuiCorner Corner;
    public GuiBackButton BackButton;
    public GuiUpgradeButtons Buttons;

    public GameObject LevelUpgradePage;
    public GameObject FuelPurchasePage;
    public GameObject RocketPartsPurchasePage;
    public GuiUpgradeButton[] FuelButtons;
    public GuiUpgradeButton[] RocketPartButtons;
    public TextMesh CoinsNo;

    private bool visible;
    private float coins;

    public bool Visible
    {
        get { return visible; }
    }

    void Awake()
    {
        Hide();
    }

    #region show / hide

    public void Hide()
    {
        visible = false;
        gameObject.SetActive(false);
    }

    public void ShowUpLevelUpgrade()
    {
        Show(LevelUpgradePage);
    }

    public void ShowUpFuelPurchase()
    {
        if (FuelButtons != null)
        {
            foreach (GuiUpgradeButton button in FuelButtons)
            {
                int cost = 0;
                float fuel = 0f;
                if (TdGameParamDef.FuelPerCoin((int)button.Fuel, ref cost, ref fuel))
                    button.SetOffer(((int)fuel).ToString(), cost.ToString());
            }
        }
        Show(FuelPurchasePage);
    }

    public void ShowUpRocketPartsPurchase()
    {
        if (RocketPartButtons != null)
        {
            TdGameState state = GameState.GetState();
            TdRocket rocket = state.GetPlayerByColor(Corner.Color).Rocket;
            foreach (GuiUpgradeButton button in RocketPartButtons)
            {
                // A bought part has no price any more.
                string price = rocket.IsBought(button.Part) ? "-" : state.RocketElementCost(Corner.Color, button.Part).ToString();
                button.SetOffer(rocket.GetNameOfPart(button.Part), price);
            }
        }
        Show(RocketPartsPurchasePage);
    }

    /// <summary>
    /// Only one page is up at a time, and the planet's counters hide under the panel until the
    /// back button brings them back.
    /// </summary>
    private void Show(GameObject page)
    {
        foreach (GameObject p in new GameObject[] { LevelUpgradePage, FuelPurchasePage, RocketPartsPurchasePage })
        {
            if (p != null)
                p.SetActive(p == page);
        }

        visible = true;
        gameObject.SetActive(true);

        if (Corner.Planet != null)
            Corner.Planet.HideCounters();
    }

    #endregion

    #region coins

    /// <summary>
    /// Keeps the coins the corner shows; the offers and the bomb button are judged against them.
    /// </summary>
    public void SetCoins(float coins)
    {
        this.coins = coins;

        if (CoinsNo != null)
            CoinsNo.text = ((int)coins).ToString();

        // The bomb's background turns green once it can be paid.
        if (Corner.Planet != null && Corner.Planet.BombButton != null && Corner.Planet.BombButton.gameObject.activeSelf)
            Corner.Planet.BombButton.SetBomb();
    }

    public bool CanPlayerPay(int cost)
    {
        return cost <= coins;
    }

    #endregion

    #region purchases

    public void OnButtonClick(GuiUpgradeButton button)
    {
        Buy(button.UnitType, button.Fuel, button.Part);
    }

    /// <summary>
    /// Buys the one thing named (a level, fuel or a rocket part), in the spending phase only.
    /// Returns false when nothing was bought, e.g. for lack of coins.
    /// </summary>
    public bool Buy(TdObject unitType, GuiUpgradeButton.FuelType fuel, TdRocket.RocketPart part)
    {
        if (TowerDefense.GetPhase() != 1)
            return false;

        if (unitType != TdObject.tdoNone)
            return BuyUpgrade(unitType);
        if (fuel != GuiUpgradeButton.FuelType.None)
            return BuyFuel(fuel);
        if (part != TdRocket.RocketPart.None)
            return BuyRocketPart(part);
        return false;
    }

    private bool BuyUpgrade(TdObject unitType)
    {
        if (!GameState.GetState().GetPlayerByColor(Corner.Color).MakeUpgrade(unitType))
            return false;

        if (unitType == TdObject.tdoFactory)
            Corner.UpdateFactoryProduction();
        AfterPurchase();
        return true;
    }

    private bool BuyFuel(GuiUpgradeButton.FuelType fuel)
    {
        int cost = 0;
        float amount = 0f;
        if (!TdGameParamDef.FuelPerCoin((int)fuel, ref cost, ref amount))
            return false;

        TdPlayerDef player = GameState.GetState().GetPlayerByColor(Corner.Color);
        if (player.Coins < cost)
            return false;

        player.Coins -= cost;
        player.Fuel += amount;
        AfterPurchase();
        return true;
    }

    /// <summary>
    /// The last part bought finishes the game with this corner as the winner.
    /// </summary>
    private bool BuyRocketPart(TdRocket.RocketPart part)
    {
        if (part < TdRocket.RocketPart.FirstElem || part >= TdRocket.RocketPart.PartsCount)
            return false;

        TdGameState state = GameState.GetState();
        if (state.GetPlayerByColor(Corner.Color).Rocket.IsBought(part) || !state.BuyRocketElement(Corner.Color, part))
            return false;

        if (Corner.Planet != null && Corner.Planet.RocketButton != null)
            Corner.Planet.RocketButton.OnPartBuy(part);
        AfterPurchase();

        bool success = true;
        if (state.CheckShouldFinish(ref success))
            TowerDefense.FinishTD(TowerDefense.GameEndState.Undefined, Corner.Color);
        return true;
    }

    /// <summary>
    /// A purchase makes the player unready, like any other change in spending, and refreshes the
    /// counts, levels, fuel and coins shown.
    /// </summary>
    private void AfterPurchase()
    {
        Corner.SetUnready();
        Corner.Panel.Inventory.UpdateState();
        Corner.SetFuelAndCoins(Corner.Panel.PlayerData.Fuel, Corner.Panel.PlayerData.Coins);
    }

    /// <summary>
    /// A computer player's purchase, shown as clicks: the page opens, the offer is bought after a
    /// moment, and the panel closes again.
    /// </summary>
    public IEnumerator ClickCourutine(TdObject unitType, GuiUpgradeButton.FuelType fuel, TdRocket.RocketPart part)
    {
        float shortEffectTime = 1.25f;

        if (unitType != TdObject.tdoNone)
        {
            ShowUpLevelUpgrade();
            yield return new WaitForSeconds(shortEffectTime);
            Buy(unitType, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None);
            yield return new WaitForSeconds(shortEffectTime);
        }

        if (fuel != GuiUpgradeButton.FuelType.None)
        {
            ShowUpFuelPurchase();
            yield return new WaitForSeconds(shortEffectTime);
            Buy(TdObject.tdoNone, fuel, TdRocket.RocketPart.None);
            yield return new WaitForSeconds(shortEffectTime);
        }

        if (part != TdRocket.RocketPart.None)
        {
            ShowUpRocketPartsPurchase();
            yield return new WaitForSeconds(shortEffectTime);
            Buy(TdObject.tdoNone, GuiUpgradeButton.FuelType.None, part);
            yield return new WaitForSeconds(shortEffectTime);
        }

        Hide();
        if (Corner.Planet != null)
            Corner.Planet.ShowCounters();
    }

    #endregion
}
