using UnityEngine;

/// <summary>
/// A player's planet in its screen corner: the base with its arms (which are also the buy and
/// return buttons), the ghost sets used for sending units, the bomb and rocket buttons, and the
/// force field sprites that show the player's defence bonus.
/// </summary>
public class NewPlanet : MonoBehaviour
{
    public PlayerColor MyColor;
    public GuiCorner Corner;
    public CornerPanel Panel;
    public PlanetArms Arms;
    public GhostsSets Ghosts;
    /// <summary>
    /// The base in the middle of the arms. Touching it sells (spending) or calls units back
    /// (planning) through CornerPanel.OnHomeBaseTouch.
    /// </summary>
    public HomeBaseButton Base;

    public Material RedMaterial;
    public Material BlueMaterial;
    public Material GreenMaterial;
    public Material YellowMaterial;

    /// <summary>
    /// Shown only when the game is won by a bomb or by a rocket; both stay hidden otherwise.
    /// </summary>
    public GuiBombButton BombButton;
    public GuiRocketButton RocketButton;

    /// <summary>
    /// The force field pieces around the planet, lit by the player's defence bonus.
    /// </summary>
    public UISprite[] DefencePower;

    /// <summary>
    /// The arms are the planet's inventory buttons, so a computer player's buying clicks them.
    /// </summary>
    public PlanetArms InventoryButtons
    {
        get { return Arms; }
    }

    #region phases

    public void PrepareForPhase1()
    {
        if (Ghosts != null)
            Ghosts.Hide();
        ShowCounters();
        GetAlphaFromDefenceFactor(DefencePower, MyColor);
    }

    public void PrepareForPhase2()
    {
        if (Ghosts != null)
            Ghosts.PrepareForPhase2();
        ShowCounters();
    }

    /// <summary>
    /// The clash is shown by the phase 3 bases, so neither the inventory nor the ghosts stay up.
    /// </summary>
    public void PrepareForPhase3()
    {
        if (Ghosts != null)
            Ghosts.Hide();
        if (Panel != null && Panel.Inventory != null)
            Panel.HideSpendindPanel();
    }

    #endregion

    #region counters

    /// <summary>
    /// Writes the counts and levels of the units in base to the arms and the upgrade panel, the
    /// factory level to the inventory, and the unit levels to the ghost sets.
    /// </summary>
    public void InitCountersAndLevels()
    {
        BaseInventory inventory = Panel.Inventory;
        if (inventory != null)
        {
            inventory.UpdateState();
            if (inventory.FactoryLevel != null)
                inventory.FactoryLevel.text = Panel.PlayerData.FactoryLevel.ToString();
        }

        if (Ghosts != null)
            Ghosts.UpdateLevels();
    }

    /// <summary>
    /// Brings the ghost counters in line with the units on their tracks; with feedback a changed
    /// counter is also shown enlarged.
    /// </summary>
    public void UpdateCounters(bool withFeedback)
    {
        if (Ghosts != null)
            Ghosts.UpdateCounters(withFeedback);
    }

    public void ShowCounters()
    {
        SetCountersActive(true);
    }

    /// <summary>
    /// The upgrade panel covers the planet, so its counters are hidden while it is up.
    /// </summary>
    public void HideCounters()
    {
        SetCountersActive(false);
    }

    private void SetCountersActive(bool active)
    {
        if (Arms == null)
            return;

        foreach (BuyUnitButton arm in new BuyUnitButton[] { Arms.FighterArm, Arms.BomberArm, Arms.ArtileryArm })
        {
            if (arm != null && arm.Counter != null)
                arm.Counter.gameObject.SetActive(active);
        }
    }

    #endregion

    #region finish condition buttons

    public void SetRocketButton()
    {
        if (RocketButton == null)
            return;

        RocketButton.Corner = Corner;
        RocketButton.gameObject.SetActive(true);

        // A resumed game shows the parts bought before.
        TdRocket rocket = GameState.GetState().GetPlayerByColor(Corner.Color).Rocket;
        for (TdRocket.RocketPart part = TdRocket.RocketPart.FirstElem; part < TdRocket.RocketPart.PartsCount; part++)
        {
            if (rocket.IsBought(part))
                RocketButton.OnPartBuy(part);
        }
    }

    public void SetBombButton()
    {
        if (BombButton == null)
            return;

        BombButton.Corner = Corner;
        BombButton.gameObject.SetActive(true);
        BombButton.SetBomb();
    }

    #endregion

    /// <summary>
    /// Lights the force field from the player's defence bonus (catch-up plus lost-coins bonus, 1 is
    /// full): with n sprites each lights a further 1/n of it, so a bonus of 0.5 on four sprites
    /// shows two full ones. Returns the bonus used, clamped to 0..1.
    /// </summary>
    public float GetAlphaFromDefenceFactor(UISprite[] sprites, PlayerColor color)
    {
        TdGameState state = GameState.GetState();
        if (state == null || (int)color < 0 || (int)color >= 4)
            return 0f;

        float factor = Mathf.Clamp01(state.GetPlayerByColor(color).GetDefenceCriticalBonuses());

        if (sprites != null)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                    sprites[i].alpha = Mathf.Clamp01(factor * sprites.Length - i);
            }
        }

        return factor;
    }
}
