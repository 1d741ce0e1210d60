/*
 * One player's corner of the GUI, linking its panel, driver display, upgrade panel, big counter,
 * ghost sets and planet. Awake places the background at the screen corner that matches its colour.
 * The button handlers check the phase, whether the player is human and whether the upgrade panel
 * is open, then act through the game state. StartClickSimulation runs the same actions from code
 * as a coroutine, and PerformingClicking is true while it runs.
 */
using UnityEngine;
using System.Collections;

public class GuiCorner : MonoBehaviour
{
    public CornerPanel Panel;
    public Camera GuiCamera;
    public PlayerColor Color;
    public GameObject Background;
    public BigCounter BiggerCounter;
    public GuiUpgradePanel UpgradePanel;
    public NewPlanet Planet;
    public GuiCornerDrv Driver;
    public BaseInventory Inventory;
    public GhostsSets Ghosts;
    public GameObject FragmentedBase;
    public GameObject LockPanel;
    private bool _duringClicking;

    const string StdTutorialOppName = "Lara";


    /// <summary>
    /// True from the start of CPUClickCourutine until its last step finishes.
    /// </summary>
    public bool PerformingClicking
    {
        get { return _duringClicking; }
        set { _duringClicking = value; }
    }

    private void Awake()
    {
        SetAlignePosition();
        LockPanel.SetActive(false);
    }

    /// <summary>
    /// Looks up the player's level for the unit type and passes it on with this corner's colour.
    /// </summary>
    public void SetBigCounter(TdObject type, int value)
    {
        int level = Panel.PlayerData.GetUnitLevel(type);

        BiggerCounter.SetCounter(type, Color, value, level);
    }

    public void SetBigCounter(TdObject type, int value, TDcounterClass counter)
    {
        int level = Panel.PlayerData.GetUnitLevel(type);

        BiggerCounter.SetCounter(type, Color, value, level, counter);
    }
    /// <summary>
    /// Each colour gets its own pair of signs for the x and z offsets; any other value leaves the
    /// background where it is.
    /// </summary>
    private void SetAlignePosition()
    {
        switch (Color)
        {
            case PlayerColor.Blue:
                SetAlignePosition(-1f, -1f);
                break;
            case PlayerColor.Green:
                SetAlignePosition(-1f, 1f);
                break;
            case PlayerColor.Yellow:
                SetAlignePosition(1f, 1f);
                break;
            case PlayerColor.Red:
                SetAlignePosition(1f, -1f);
                break;
        }
    }

    /// <summary>
    /// x is half the view width and z half the height. With size 5 and aspect 16/9, x is about
    /// 8.89, so Blue lands at (-8.89, 0, -5) plus the camera's position, with y forced to 0.
    /// </summary>
    private void SetAlignePosition(float xFactor, float yFactor)
    {
        float x = GuiCamera.orthographicSize * GuiCamera.aspect;
        float z = GuiCamera.orthographicSize;
        Vector3 pos = new Vector3(x * (float)xFactor, 0f, z * (float)yFactor);
        pos += GuiCamera.transform.position;
        pos.y = 0;

        Background.transform.position = pos;
    }

    /// <summary>
    /// If FuelPerCoin returns false for 0, the purchase view does not open, even for a human.
    /// </summary>
    public void OnFuelButtonClick()
    {
        float fuel = 0f;
        int cost = 0;
        if (!TdGameParamDef.FuelPerCoin(0, ref cost, ref fuel))
            return;

        if (TowerDefense.IsHumanPlayer(Color))
            UpgradePanel.ShowUpFuelPurchase();
    }

    public void OnRocketButtonClick()
    {
        if (TowerDefense.IsHumanPlayer(Color))
            UpgradePanel.ShowUpRocketPartsPurchase();
    }

    public void OnBombButtonClick(GuiBombButton bomb)
    {
        // Does not check for a human player itself; GuiBombButton.OnTouch does, while
        // StartClickSimulation reaches here through BuyBomb for any player. SetUnready runs
        // whether or not the purchase succeeded.
        if (TowerDefense.GetPhase() == 1 && !UpgradePanel.Visible)
        {
            // Take coins...
            TdGameState state = GameState.GetState();
            if (state.BuyBomb(Panel.Color))
            {

                AudioManager.PlayClip(Resources.Load("Spending/buyBomb") as AudioClip);
                bomb.LounchBomb(Color);
            }

            Planet.Corner.Driver.SetUnready();

        }
    }

    public void OnSuperPowerButtonClick()
    {
        if (TowerDefense.GetPhase() == 1 && TowerDefense.IsHumanPlayer(Color) && !UpgradePanel.Visible)
        {
            // Take coins...
            TdGameState state = GameState.GetState();


            // The driver shows the active state whenever the superpower is ready, even if
            // ActivateSuperpower below returns false.
            if (state.PlayerObjects[(int)Color].IsSuperpowerReadyToUse())
            {
                Driver.SetSuperPowerActive();
            }


            if (state.PlayerObjects[(int)Color].ActivateSuperpower(state.GetWaveId()))
            {
                Planet.Corner.Driver.SetUnready();
                TowerDefense.ShowDbgInfo(null);
            }
        }
    }

    public bool IfSuperpowerActive()
    {
        TdGameState state = GameState.GetState();

        return state.PlayerObjects[(int)Color].IsSuperpowerActive();
    }

    public void SetFuelAndCoins(float fuel, float coins)
    {
        Driver.SetFuel(fuel);
        SetCoins(coins);
    }

    public void SetCoins(float coins)
    {
        Driver.SetCoins(coins);
        UpgradePanel.SetCoins(coins);
    }

    public bool IsPlayerReady()
    {
        return Driver.IsReady();
    }

    public void SetUnready()
    {
        Driver.SetUnready();
    }

    public void InitGameInfo()
    {
        Driver.ReadyButton.InitGameInfo();
        InitPlayerName();
    }

    /// <summary>
    /// AI kind wins over the player record; with neither, the colour name is shown.
    /// </summary>
    private void InitPlayerName()
    {
        Player player = PlayerManager.GetPlayerByColor(Color);
        TdAI AI = GameState.GetState().GetAI(Color);
        string name = string.Empty;
        if (AI != null && AI.Kind == TdPlayerType.Inactive)
            name = "Empty";
        else
        if (AI != null && AI.Kind == TdPlayerType.TutorialInactive)
            name = "Lara(TI)";
        else
        if (AI != null && AI.Kind == TdPlayerType.TutorialActive)
            name = "Lara(TA)";
        else
        if (player == null)
            name = Color.ToString();
        else
            name = player.GetName();


        Driver.SetName(name);
    }

    public void UpdateFactoryProduction()
    {
        int level = Panel.PlayerData.GetUnitLevel(TdObject.tdoFactory);
        float prod = TdGameState.ParamDef.FuelProduction(level);
        Driver.SetFactoryProduction(prod);
    }

    /// <summary>
    /// Stops any running simulation and clears the flag first. A bomb request, when the planet has
    /// a bomb button, ends the call with no other action. An inactive object starts no coroutine,
    /// since Unity cannot start one there.
    /// </summary>
    public void StartClickSimulation(TdObject upgradeUnitType, GuiUpgradeButton.FuelType fuel, TdRocket.RocketPart part, bool BuyBomb, int FightersRepeatCount, int BombersRepeatCount, int ArtileryRepeatCount)
    {
        if (TowerDefense.GetPhase() != 1)
            return;

        StopAllCoroutines();
        PerformingClicking = false;
        if (BuyBomb)
        {
            if (Planet.BombButton != null)
            {
                Debug.Log("buy bomb");
                Planet.BombButton.BuyBomb();
                return;
            }
        }

        if (!gameObject.activeSelf)
        {
            
            return;
        }

        PerformingClicking = true;
        StartCoroutine(CPUClickCourutine(upgradeUnitType, fuel, part, FightersRepeatCount, BombersRepeatCount, ArtileryRepeatCount));

    }


    /// <summary>
    /// Spawns the fragmented base only if a prefab is set, and destroys it for every colour but the
    /// winner; it always returns 0.
    /// </summary>
    public float PlayBombExplosion(PlayerColor winner)
    {
        if (FragmentedBase)
        {
            GameObject go = Instantiate(FragmentedBase) as GameObject;
            BaseExplosionControl script = go.GetComponent<BaseExplosionControl>();
            script.SetArms(Planet);
            if (Color != winner)
            {
                script.DestroyBase();
            }
        }

        return 0;

    }




    /// <summary>
    /// Upgrade clicks finish before the repeat clicks start, and each stage is skipped when all its
    /// arguments are empty.
    /// </summary>
    IEnumerator CPUClickCourutine(TdObject upgradeUnitType, GuiUpgradeButton.FuelType fuel, TdRocket.RocketPart part, int FightersRepeatCount, int BombersRepeatCount, int ArtileryRepeatCount)
    {
        if (upgradeUnitType != TdObject.tdoNone || fuel != GuiUpgradeButton.FuelType.None || part != TdRocket.RocketPart.None)
        {
            yield return StartCoroutine(UpgradePanel.ClickCourutine(upgradeUnitType, fuel, part));
        }

        if (FightersRepeatCount != 0 || BombersRepeatCount != 0 || ArtileryRepeatCount != 0)
        {
            yield return StartCoroutine(Planet.InventoryButtons.RepeatClick(FightersRepeatCount, BombersRepeatCount, ArtileryRepeatCount));
        }

        PerformingClicking = false;
    }




}
