/*
 * Runs one interactive tutorial step as a Unity coroutine. It spawns a tutorial panel, dims the
 * screen with an overlay built in Awake, lifts the relevant scene objects above that overlay,
 * points at a target, and yields each frame until the step's condition is met or the player skips.
 * Static helpers wrap objects reached through CornerManager into Elem records that remember their
 * starting position, so they can be raised and later put back. Unit counts come from the global
 * GameState. Temporary buy, sell, send and return limits are written into BaseInventory and
 * GhostsSet while a step runs. The caller starts the coroutine and receives the outcome through a
 * callback that fires only on the final step or on skip.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton whose one instance owns the dimming quad. Every other member is static and reaches
/// that quad through Instance, so LockScreen and UnlockScreen need the instance to have run Awake
/// first.
/// </summary>
public class TdTutorialGuide : Singleton<TdTutorialGuide>
{
    /// <summary>
    /// Collider and renderer of the dimming quad. LockScreen and UnlockScreen always switch them
    /// together.
    /// </summary>
    MeshCollider _lockScreenCollider;
    MeshRenderer _lockScreenRenderer;
    
    /// <summary>
    /// Protected, so outside code cannot build this component with new.
    /// </summary>
    protected TdTutorialGuide()
    {
    }

    /// <summary>
    /// Coroutine for one step; each yield of null waits one frame while polling. config gives the
    /// player, opponent, step kind, signed unit changes and panel text. result receives Success
    /// when the step is FinishTutorial and Cancel when any other step was skipped. It is not called
    /// at all when a non-final step ends through the next button.
    /// </summary>
    public static IEnumerator WaitForUserPerformOperation(TdTutorialGuideConfig config, Action<TdTutorialStepResult> result)
    {
        DebugLayer.SendLog("tutorial config performed for player " + config.Player +
                           ", f count: " + config.FightersCount +
                           ", b count: " + config.BombersCount +
                           ", a count: " + config.ArtileryCount +
                           ", type of tutorial: " + config.UserStep + ", opp: " + config.Opponent,
            DebugLayer.MessagePriority.LEVEL_ALL);

        // In phase 3 the overlay is not shown. The Continue case also unlocks it so the clash can
        // be watched.
        if (TowerDefense.GetPhase() != 3) {
            LockScreen();
        }

        CornerManager.LockPanels();

        // The panel prefab is loaded and instantiated on every call, and it is destroyed at the
        // end of the coroutine, so each step owns its own panel.
        GuiTutorialPanel panel =
            (Instantiate(Resources.Load("gui_tutorial_panel")) as GameObject).
                GetComponent<GuiTutorialPanel>();

        // The step number is shown 1-based: CurrentStep 0 with AllStepCount 5 is passed as 1 and
        // 5.
        panel.SetStepNum(config.CurrentStep + 1, config.AllStepCount);
        
        // config.Position is 2D and is mapped onto the XZ plane with y held at 0. For example,
        // Position (1.5, -2) becomes localPosition (1.5, 0, -2).
        Vector3 pos;
        pos.x = config.Position.x;
        pos.y = 0;
        pos.z = config.Position.y;
        
        panel.transform.localPosition = pos;
        panel.InfoText.text = config.Description;
        
        PlayerColor player = config.Player;

        // For each unit kind the code keeps three values: the count at the start, the signed
        // change asked for by config, and the count that ends the step.
        int initFightersCount = 0;
        int destinationFightersCount = 0;
        int fightersDifference = config.FightersCount;

        int initBombersCount = 0;
        int destinationBombersCount = 0;
        int bombersDifference = config.BombersCount;

        int initArtileryCount = 0;
        int destinationArtileryCount = 0;
        int artileryDifference = config.ArtileryCount;

        float shortEffectTime = 1.33f;

        Elem FighterButton = null;
        Elem BomberButton = null;
        Elem ArtileryButton = null;
        Elem ReturnButton = null;
        Elem ReadyButton = null;
        Elem BigCounter = null;
        Elem SuperPowerButton = null;
        Elem ArmButton = null;
        Elem GhostSetButton = null;

        Elem Planet = null;
        Elem Fuel = null;
        Elem Coins = null;

        Elem FighterUpgrade = null;
        Elem BomberUpgrade = null;
        Elem ArtileryUpgrade = null;
        Elem CloseUpgrades = null;

        // Targets are absolute counts. With 4 fighters now and FightersCount -2 the step waits for
        // 2 fighters; with FightersCount 3 it waits for 7.
        initFightersCount = GetUnitCount(player, TdObject.tdoFighter);
        destinationFightersCount = initFightersCount + fightersDifference;

        initBombersCount = GetUnitCount(player, TdObject.tdoBomber);
        destinationBombersCount = initBombersCount + bombersDifference;

        initArtileryCount = GetUnitCount(player, TdObject.tdoArtilery);
        destinationArtileryCount = initArtileryCount + artileryDifference;

        // All wrappers are built before anything is lifted, so each records the position its
        // object has before this step runs. RestoreElement later returns objects to these
        // positions. tdoFactory maps to the return button, which wraps the planet base.
        FighterButton = DetermineButtonType(TdObject.tdoFighter, config.Player);
        BomberButton = DetermineButtonType(TdObject.tdoBomber, config.Player);
        ArtileryButton = DetermineButtonType(TdObject.tdoArtilery, config.Player);
        ReturnButton = DetermineButtonType(TdObject.tdoFactory, config.Player);
        ReadyButton = GetReadyButton(config.Player);
        SuperPowerButton = GetSuperPowerButton(config.Player);
        ArmButton = GetSelectorButton(config.Player);
        Planet = GetPlanet(config.Player);
        Fuel = GetFuel(config.Player);
        Coins = GetCoins(config.Player);

        FighterUpgrade = GetUpgradeFighters(config.Player);
        BomberUpgrade = GetUpgradeBombers(config.Player);
        ArtileryUpgrade = GetUpgradeArtilery(config.Player);
        CloseUpgrades = GetCloseUpgrades(config.Player);

        // The ghost-set wrapper is built only when the player's planet has a ghost set for the
        // opponent. Otherwise it stays null, and the cleanup below checks for that.
        if (CornerManager.GetPanelByColor(player).MyPlanet.Ghosts.GetGhostSetByColor(config.Opponent) != null) {
            GhostSetButton = GetGhostSetButton(config.Player, config.Opponent);
        }


        DebugLayer.SendLog(
            "units to end this tutorial :  f:= " + destinationFightersCount + " : ",
            DebugLayer.MessagePriority.LEVEL_ALL);

        Vector2 position = Vector2.zero;

        // Each case sets a pointer and lifts elements. Cases without a loop of their own go
        // straight on to the shared wait for next or skip after the switch.
        switch (config.UserStep)
        {
            case TdTutorialGuideStep.ShowBase:
                // DisableCorner switches the corner's BoxCollider on, and EnableCorner in the
                // cleanup switches it back off.
                DisableCorner(player);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                // The second argument to PointerPosition is an offset pair used together with the
                // target's world position; each case tunes its own pair.
                position = new Vector2(-2.0f, 3.0f);

                panel.PointerPosition(Planet.Body.transform.position, position);

                Planet.PutElementInAir();
                break;

            case TdTutorialGuideStep.ShowFuel:
                DisableCorner(player);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                position = new Vector2(-0.45f, 0.85f);

                panel.PointerPosition(Fuel.Body.transform.position, position);

                Fuel.PutElementInAir();
                break;

            case TdTutorialGuideStep.ShowCoins:
                DisableCorner(player);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                position = new Vector2(-0.45f, 0.85f);

                panel.PointerPosition(Coins.Body.transform.position, position);

                Coins.PutElementInAir();
                break;

            case TdTutorialGuideStep.OpenUpgrades:
                DebugLayer.SendLog("Open Upgrades", DebugLayer.MessagePriority.LEVEL_2);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                position = new Vector2(0.8f, -0.95f);

                panel.PointerPosition(position, new Vector2(270f, 0f));

                panel.PointerPosition(Coins.Body.transform.position, position);

                Coins.PutElementInAir();

                // Polls once per frame until the player's upgrade panel is visible. Skip ends the
                // wait early.
                while (!CornerManager.GetPanelByColor(player).MyPlanet.Corner.UpgradePanel.Visible) {
                    if (panel.skip) {
                        break;
                    }

                    yield return null;
                }

                panel.HidePointer();

                // Once the upgrade panel is open, the corner is disabled, the coins display is put
                // back, and the step waits inside this case for next or skip.
                DisableCorner(player);
                
                Coins.RestoreElement();
                panel.SetNextButtonActive(true);

                while (!panel.skip && !panel.next)
                {
                    yield return null;
                }
                break;

            case TdTutorialGuideStep.PerformUpgrade:
                DisableCorner(player);
                DebugLayer.SendLog("Perform Upgrades", DebugLayer.MessagePriority.LEVEL_2);

                // Upgrade levels are read from the player's data on the corner panel.
                TDPlayer data = CornerManager.GetPanelByColor(player).MyPlanet.Corner.Panel.PlayerData;
                TdObject unit = TdObject.tdoNone;
                int destinationLevel = 0;

                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                // Only the first positive change is used, checked in the order fighters, bombers,
                // artillery. Its config count is the level to reach, not a difference:
                // FightersCount 2 waits for fighter level 2.
                if (fightersDifference > 0)
                {
                    FighterUpgrade.PutElementInAir();
                    unit = TdObject.tdoFighter;
                    destinationLevel = config.FightersCount;

                    position = new Vector2(-2.2f, -0.2f);
                    panel.PointerPosition(FighterUpgrade.Body.transform.position, position);
                }
                else if (bombersDifference > 0)
                {
                    BomberUpgrade.PutElementInAir();
                    unit = TdObject.tdoBomber;
                    destinationLevel = config.BombersCount;

                    position = new Vector2(-1.7f, 0.9f);
                    panel.PointerPosition(BomberUpgrade.Body.transform.position, position);
                }
                else if (artileryDifference > 0)
                {
                    ArtileryUpgrade.PutElementInAir();
                    unit = TdObject.tdoArtilery;
                    destinationLevel = config.ArtileryCount;

                    position = new Vector2(0.0f, 0.0f);
                    ArtileryUpgrade.PutElementInAir();
                    panel.PointerPosition(ArtileryUpgrade.Body.transform.position, position);
                }

                // Polls every frame until the chosen unit's level equals destinationLevel, or
                // until skip.
                while (data.GetUnitLevel(unit) != destinationLevel)
                {
                    if (panel.skip)
                    {
                        break;
                    }
                    yield return null;
                }

                // All three upgrade buttons are put back, whichever one was lifted.
                FighterUpgrade.RestoreElement();
                BomberUpgrade.RestoreElement();
                ArtileryUpgrade.RestoreElement();
                panel.HidePointer();
                break;
            case TdTutorialGuideStep.CloseUpgrades:
                DebugLayer.SendLog("Close Upgrades", DebugLayer.MessagePriority.LEVEL_2);

                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                position = new Vector2(0.3f, -0.4f);

                panel.PointerPosition(BomberUpgrade.Body.transform.position, position);

                // Waits while the upgrade panel stays visible, that is, until the player closes it
                // or skips.
                while (CornerManager.GetPanelByColor(player).MyPlanet.Corner.UpgradePanel.Visible)
                {
                    if (panel.skip)
                    {
                        break;
                    }
                    yield return null;
                }

                DisableCorner(player);
                panel.SetNextButtonActive(true);

                while (!panel.skip && !panel.next)
                {
                    yield return null;
                }
                panel.HidePointer();
                break;

            // Shows the pause timer and points at it. The step then ends through the shared wait
            // below.
            case TdTutorialGuideStep.ShowTimer:
                PauseTimer.Show();

                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                position = new Vector2(-0.35f, 1.2f);
                panel.PointerPosition(PauseTimer.Instance.gameObject.transform.position, position);

                break;

            case TdTutorialGuideStep.ShowForceField:
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                position = new Vector2(-3.0f, 0.3f);
                // Uses the first entry of the opponent planet's DefencePower, so that collection
                // needs at least one element.
                panel.PointerPosition(
                    CornerManager.GetPanelByColor(config.Opponent).MyPlanet.DefencePower[0].transform.position,
                    position);

                break;

            case TdTutorialGuideStep.ShowBuyFightersField:
                DisableCorner(player);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                position = new Vector2(-2.0f, 3.0f);
                panel.PointerPosition(
                    Planet.Body.transform.position, position);

                FighterButton.PutElementInAir();
                BomberButton.PutElementInAir();
                ArtileryButton.PutElementInAir();

                break;

            case TdTutorialGuideStep.ShowBaseReturnPanel:
                DisableCorner(player);
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);
                position = new Vector2(-0.7f, 1.2f);


                panel.PointerPosition(
                    ReturnButton.Body.transform.position, position);

                ReturnButton.PutElementInAir();

                break;
            case TdTutorialGuideStep.BuySellUnits:
                bool multipleUnits = false;

                // When both fighters and bombers change, no hand pointer is used, and
                // multipleUnits stops the loop below from hiding a pointer. Artillery does not
                // count toward this check.
                if (fightersDifference != 0 && bombersDifference != 0)
                {
                    panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.None);
                    multipleUnits = true;
                }
                else
                {
                    panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);
                }

                // Each positive change points at and lifts its button, and caps buying at the
                // target through BaseInventory's temporary maximum. For example, 4 fighters with
                // +2 sets TemporaryMaxFighterCount to 6. When several kinds are positive, each
                // later block moves the pointer again.
                if (fightersDifference > 0)
                {
                    position = new Vector2(-0.2f, -0.6f);

                    panel.PointerPosition(
                        FighterButton.Body.transform.position, position);

                    FighterButton.PutElementInAir();

                    BaseInventory.TemporaryMaxFighterCount = destinationFightersCount;
                }

                if (bombersDifference > 0)
                {
                    position = new Vector2(0.3f, -0.3f);

                    panel.PointerPosition(BomberButton.Body.transform.position, position);

                    BomberButton.PutElementInAir();

                    BaseInventory.TemporaryMaxBomberCount = destinationBombersCount;
                }

                if (artileryDifference > 0)
                {
                    position = new Vector2(0.92f, 0.4f);
                    panel.PointerPosition(ArtileryButton.Body.transform.position, position);

                    ArtileryButton.PutElementInAir();

                    BaseInventory.TemporaryMaxArtileryCount = destinationArtileryCount;
                }

                // For any decrease, the return button is lifted along with the first decreasing
                // unit button, checked as fighters, then bombers, then artillery. The pointer is
                // positioned and then hidden straight away.
                if (fightersDifference < 0 || bombersDifference < 0 || artileryDifference < 0)
                {
                    ReturnButton.PutElementInAir();
                    position = new Vector2(0.7f, -1.0f);
                    panel.PointerPosition(ReturnButton.Body.transform.position, position);
                    if (fightersDifference < 0)
                    {
                        FighterButton.PutElementInAir();
                    } else if (bombersDifference < 0)
                    {
                        BomberButton.PutElementInAir();
                    } else if (artileryDifference < 0)
                    {
                        ArtileryButton.PutElementInAir();
                    }
                    panel.HidePointer();
                }


                // Each decrease sets BaseInventory's temporary minimum to the target count. For
                // example, 5 bombers with -2 sets TemporaryMinBomberCount to 3.
                if (fightersDifference < 0)
                {
                    BaseInventory.TemporaryMinFighterCount = destinationFightersCount;
                }

                if (bombersDifference < 0)
                {
                    BaseInventory.TemporaryMinBomberCount = destinationBombersCount;
                }

                if (artileryDifference < 0)
                {
                    BaseInventory.TemporaryMinArtileryCount = destinationArtileryCount;
                }

                bool fightersRestored = false;
                bool bombersRestored = false;
                bool artileryRestored = false;

                // Loops until all three counts equal their targets in the same frame. A kind with
                // no change already matches unless its count moves.
                while ((GetUnitCount(player, TdObject.tdoFighter) != destinationFightersCount ||
                                GetUnitCount(player, TdObject.tdoBomber) != destinationBombersCount ||
                                GetUnitCount(player, TdObject.tdoArtilery) != destinationArtileryCount))
                {
                    if (!multipleUnits)
                    {
                        // When a single kind is changing, the hand pointer disappears as soon as
                        // any count differs from its starting value, which happens after the first
                        // buy or return.
                        if (initArtileryCount != GetUnitCount(player, TdObject.tdoArtilery) ||
                            initFightersCount != GetUnitCount(player, TdObject.tdoFighter) ||
                            initBombersCount != GetUnitCount(player, TdObject.tdoBomber))
                        {
                            panel.HidePointer();
                        }
                    }

                    // The first frame each kind reaches its target, the corner's BiggerCounter is
                    // unlocked. The flags stop each kind from doing this twice.
                    if (GetUnitCount(player, TdObject.tdoFighter) == destinationFightersCount && !fightersRestored)
                    {
                        CornerManager.GetPanelByColor(player).MyPlanet.Corner.BiggerCounter.Lock = false;
                        fightersRestored = true;
                    }

                    if (GetUnitCount(player, TdObject.tdoBomber) == destinationBombersCount && !bombersRestored)
                    {
                        CornerManager.GetPanelByColor(player).MyPlanet.Corner.BiggerCounter.Lock = false;
                        bombersRestored = true;
                    }

                    if (GetUnitCount(player, TdObject.tdoArtilery) == destinationArtileryCount && !artileryRestored)
                    {
                        CornerManager.GetPanelByColor(player).MyPlanet.Corner.BiggerCounter.Lock = false;
                        artileryRestored = true;
                    }

                    if (panel.skip)
                    {
                        break;
                    }
                    yield return null;
                }

                // LockBuySell is set once the counts match or the player skips. The shared cleanup
                // clears it again at the end.
                BaseInventory.LockBuySell = true;
                CornerManager.GetPanelByColor(player).MyPlanet.Corner.BiggerCounter.Lock = false;
                break;
            case TdTutorialGuideStep.SetReady:
                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                position = new Vector2(0.8f, -0.75f);
                panel.PointerPosition(SuperPowerButton.Body.transform.position, position);

                ReadyButton.PutElementInAir();
                SuperPowerButton.PutElementInAir();

                // Waits for TowerDefense to report a phase different from the one at the start of
                // this step. It then puts the buttons back and calls the panel's next handler.
                int actualPhase = TowerDefense.GetPhase();
                while (actualPhase == TowerDefense.GetPhase())
                {
                    if (panel.skip)
                    {
                        break;
                    }
                    yield return null;
                }
                ReadyButton.RestoreElement();
                SuperPowerButton.RestoreElement();
                panel.OnClickNext();
                break;
            case TdTutorialGuideStep.MoveArm:

                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                position = new Vector2(1.0f, 1.1f);
                panel.PointerPosition(GhostSetButton.Body.transform.position, position);

                // Both send limits are zeroed while the player only rotates the selector arm.
                GhostsSet.BomberSendLimit = 0;
                GhostsSet.FighterSendLimit = 0;

                ArmButton.PutElementInAir();
                GhostSetButton.PutElementInAir();

                // Maps the opponent colour to a selector position: Blue 0, Green 1, Yellow 2. Any
                // other colour leaves 0, the same as Blue.
                int id = 0;
                if (config.Opponent == PlayerColor.Blue)
                {
                    id = 0;
                }
                else if (config.Opponent == PlayerColor.Green)
                {
                    id = 1;
                }
                else if (config.Opponent == PlayerColor.Yellow)
                {
                    id = 2;
                }

                // Polls until the selector arm's CurrentPosition equals id, or until skip.
                while (CornerManager.GetPanelByColor(player).MyPlanet.Arms.SelectingArm.CurrentPosition != id)
                {
                    if (panel.skip)
                    {
                        break;
                    }

                    yield return null;
                }

                GhostSetButton.RestoreElement();
                panel.HidePointer();

                break;

            case TdTutorialGuideStep.SendReturnUnits:

                panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.AlienHand);

                // Only the first matching branch is set up, in the order fighters up, bombers up,
                // fighters down, bombers down. Artillery has no branch in this step.
                TDPlayer playerData = CornerManager.GetPanelByColor(player).MyPlanet.Corner.Panel.PlayerData;
                if (fightersDifference > 0)
                {
                    ArmButton.PutElementInAir();
                    GhostSetButton.PutElementInAir();

                    // When sending, the limit for the kind being sent is the positive difference,
                    // and the other kind's limit is zeroed.
                    GhostsSet.FighterSendLimit = fightersDifference;
                    GhostsSet.BomberSendLimit = 0;


                    position = new Vector2(0.9f, 1.5f);
                    panel.PointerPosition(GhostSetButton.Body.transform.position, position);
                }
                else if (bombersDifference > 0)
                {
                    ArmButton.PutElementInAir();
                    GhostSetButton.PutElementInAir();

                    GhostsSet.BomberSendLimit = bombersDifference;
                    GhostsSet.FighterSendLimit = 0;


                    position = new Vector2(0.9f, 0.9f);

                    panel.PointerPosition(GhostSetButton.Body.transform.position, position);
                }
                else if (fightersDifference < 0)
                {
                    FighterButton.PutElementInAir();
                    ArmButton.PutElementInAir();

                    // When returning, FightersCount is negative, so the base target grows. With 5
                    // fighters in base, FightersCount -3 and 6 attacking the opponent,
                    // FighterReturnLimit is 8 and FighterSendLimit is 3.
                    GhostsSet.FighterReturnLimit = (int) (playerData.GetFightersInBase() - config.FightersCount);
                    GhostsSet.FighterSendLimit =
                        playerData.GetFightersAttackingInDirection(config.Opponent) + config.FightersCount;


                    position = new Vector2(0.0f, -1.0f);

                    panel.PointerPosition(FighterButton.Body.transform.position, position);
                }
                else if (bombersDifference < 0)
                {
                    BomberButton.PutElementInAir();
                    ArmButton.PutElementInAir();

                    GhostsSet.BomberReturnLimit = (int) (playerData.GetBombersInBase() - config.BombersCount);
                    GhostsSet.BomberSendLimit =
                        playerData.GetBombersAttackingInDirection(config.Opponent) + config.BombersCount;

                    position = new Vector2(0.0f, -0.0f);
                    panel.PointerPosition(BomberButton.Body.transform.position, position);
                }

                // The wait follows the same branch order as the setup. When sending, it ends when
                // the number attacking the opponent equals the config count; for example,
                // FightersCount 2 waits for exactly 2 in that direction.
                if (fightersDifference > 0)
                {
                    int lastFightersNoInDir = playerData.GetFightersAttackingInDirection(config.Opponent);
                    while (playerData.GetFightersAttackingInDirection(config.Opponent) != config.FightersCount)
                    {
                        // The pointer is hidden once the number attacking changes from its value
                        // at the start of the wait.
                        if (playerData.GetFightersAttackingInDirection(config.Opponent) != lastFightersNoInDir)
                        {
                            panel.HidePointer();
                        }
                        if (panel.skip)
                        {
                            break;
                        }
                        yield return null;
                    }
                } else if (bombersDifference > 0)
                {
                    int lastBombersNoInDir = playerData.GetBombersAttackingInDirection(config.Opponent);
                    while (playerData.GetBombersAttackingInDirection(config.Opponent) != config.BombersCount)
                    {
                        if (playerData.GetBombersAttackingInDirection(config.Opponent) != lastBombersNoInDir)
                        {
                            panel.HidePointer();
                        }
                        if (panel.skip)
                        {
                            break;
                        }
                        yield return null;
                    }
                } else if (fightersDifference < 0)
                {
                    // When returning, the wait ends when the number in base equals the return
                    // limit computed above. That number is read as a float and compared with the
                    // int limit.
                    float lastFightersNoInDir = playerData.GetFightersInBase();
                    while (playerData.GetFightersInBase() != GhostsSet.FighterReturnLimit)
                    {
                        if (playerData.GetFightersInBase() != lastFightersNoInDir)
                        {
                            panel.HidePointer();
                        }
                        if (panel.skip)
                        {
                            break;
                        }
                        yield return null;
                    }
                } else if (bombersDifference < 0)
                {
                    float lastBombersNoInDir = playerData.GetBombersInBase();
                    while (playerData.GetBombersInBase() != GhostsSet.BomberReturnLimit)
                    {
                        if (playerData.GetBombersInBase() != lastBombersNoInDir)
                        {
                            panel.HidePointer();
                        }
                        if (panel.skip)
                        {
                            break;
                        }
                        yield return null;
                    }
                }


                // Whichever branch ran, the corner's BiggerCounter is unlocked once the wait ends.
                CornerManager.GetPanelByColor(player).MyPlanet.Corner.BiggerCounter.Lock = false;

                break;

            case TdTutorialGuideStep.ShowBaseArtilery:

                // Lifts only the artillery button. The step ends through the shared wait.
                DisableCorner(player);

                ArtileryButton.PutElementInAir();
                break;

            case TdTutorialGuideStep.Continue:
                // Hides the panel and removes the overlay so the clash can play out unobstructed.
                panel.gameObject.SetActive(false);

                UnlockScreen();

                // && binds tighter than ||, so this waits while the game is in phase 3 with a
                // clash phase different from config.Phase, or while the clash sub-phase differs
                // from config.SubPhase in any phase.
                while (TowerDefense.GetPhase() == 3 && TDPhase3.GetClashPhaseFromClashPresenter(config.Opponent) != config.Phase ||
                       TDPhase3.GetClashSubPhaseFromClashPresenter(config.Opponent) != config.SubPhase)
                {
                    if (panel.skip)
                    {
                        break;
                    }

                    yield return null;
                }

                // A second wait: this corner's clash state and artillery flag must both match the
                // config before the panel comes back.
                OneCornerP3Run p3corner = TDPhase3.GetCornerFromClashPresenter(config.Opponent);

                while (p3corner.ClashState != config.ClashState || config.ArtilerySubphasePart != p3corner.Artilery)
                {
                    if (panel.skip)
                    {
                        break;
                    }

                    yield return null;
                }

                panel.gameObject.SetActive(true);
                panel.SetNextButtonActive(true);

                // The pointer target depends on the clash state. In the Before state a Yellow
                // opponent gets an extra rotation pair and a lower offset.
                if (config.ClashState == TdTutorialClashState.Before)
                {
                    // WINs
                    if (config.Opponent == PlayerColor.Yellow)
                    {
                        panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);
                        position = new Vector2(-0.17f, -0.3f);
                        panel.PointerPosition(p3corner.PanelClash.transform.position, position, new Vector2(90f, 0f));
                    }
                    else
                    {
                        panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);

                        position = new Vector2(-0.17f, 0.5f);
                        panel.PointerPosition(p3corner.PanelClash.transform.position, position);
                    }

                }
                else if (config.ClashState == TdTutorialClashState.Begin && config.Phase == ClashPhase.Far &&
                         config.SubPhase == ClashSubPhase.Fighters && !config.ArtilerySubphasePart)
                {

                    // point fight
                    panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);
                    position = new Vector2(0.0f, 1.85f);
                    panel.PointerPosition(p3corner.PanelClash.transform.position, position);
                }

                else if (config.ClashState == TdTutorialClashState.ShowLost && config.Phase == ClashPhase.Far &&
                         config.SubPhase == ClashSubPhase.Fighters && !config.ArtilerySubphasePart)
                {
                    // button lost
                    panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);
                    position = new Vector2(-0.87f, -2.00f);
                    panel.PointerPosition(p3corner.PanelClash.transform.position, position, new Vector2(90f, 0f));
                }
                else if (config.ClashState == TdTutorialClashState.ShowDestroyed && config.Phase == ClashPhase.Far &&
                         config.SubPhase == ClashSubPhase.Fighters && !config.ArtilerySubphasePart)
                {
                    // button destroyed
                    panel.SetPointerForTutorial(GuiTutorialPanel.PointerType.Arrow);
                    position = new Vector2(1.49f, 0.97f);
                    panel.PointerPosition(p3corner.PanelClash.transform.position, position, new Vector2(270f, 180f));
                }

                // Freezes the timer while the explanation is shown. The shared cleanup unfreezes
                // it after next or skip.
                PauseTimer.FreezeTime();
                break;
            // FinishTutorial only logs here. Below, it is the one step that leaves the next button
            // untouched and reports Success.
            case TdTutorialGuideStep.FinishTutorial:
                Debug.Log("finish tutorial");
                break;
            default:
                break;
        }

        // Every other step turns the next button on, so each of them can end through next as well
        // as skip.
        if (config.UserStep != TdTutorialGuideStep.FinishTutorial)
        {
            panel.SetNextButtonActive(true);
        }

        // Shared wait for every step: it ends when the panel reports skip or next.
        while (!panel.skip && !panel.next)
        {
            yield return null;
        }

        // UnFreezeTime runs for every step, even steps that never froze the timer.
        PauseTimer.UnFreezeTime();


        // Puts the lifted wrappers back at the positions captured when they were built. The
        // ghost-set wrapper is guarded because it may be null.
        Planet.RestoreElement();
        Fuel.RestoreElement();
        Coins.RestoreElement();
        ReturnButton.RestoreElement();
        ArtileryButton.RestoreElement();
        BomberButton.RestoreElement();
        FighterButton.RestoreElement();
        ArmButton.RestoreElement();

        if (GhostSetButton != null)
        {
            GhostSetButton.RestoreElement();
        }

        // The corner collider and the overlay are reset whatever the step was.
        EnableCorner(player);
        UnlockScreen();

        BaseInventory.LockBuySell = false;

        // Success is reported only for FinishTutorial, and Cancel only when a non-final step was
        // skipped.
        if (config.UserStep == TdTutorialGuideStep.FinishTutorial) {
            result(TdTutorialStepResult.Success);
        } else {
            if (panel.skip) {
                result(TdTutorialStepResult.Cancel);
            }
        }

        // Destroys the panel created at the start, so nothing from this step remains in the scene.
        Destroy(panel.gameObject);

        DebugLayer.SendLog("time up for perform operation -> next", DebugLayer.MessagePriority.LEVEL_ALL);
    }

    /// <summary>
    /// Sets the player corner's BoxCollider to enabled when the corner has one; EnableCorner sets
    /// it to disabled. Without a BoxCollider, both methods do nothing.
    /// </summary>
    static void DisableCorner(PlayerColor player)
    {
        if (CornerManager.GetPanelByColor(player).Corner.gameObject.GetComponent<BoxCollider>())
        {
            CornerManager.GetPanelByColor(player).Corner.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    static void EnableCorner(PlayerColor player)
    {
        if (CornerManager.GetPanelByColor(player).Corner.gameObject.GetComponent<BoxCollider>())
        {
            CornerManager.GetPanelByColor(player).Corner.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Reads the live count from GameState. PlayerObjects and its Groups are both indexed by the
    /// player's enum value, and Objects slots 1, 2 and 3 are used for fighters, bombers and
    /// artillery. Any other type returns 0.
    /// </summary>
    private static int GetUnitCount(PlayerColor player, TdObject type)
    {
        TdGameState myState = GameState.GetState();
        switch (type)
        {
            case TdObject.tdoFighter:
                return myState.PlayerObjects[(int) player].Groups[(int) player].Objects[1].Count;

            case TdObject.tdoBomber:
                return myState.PlayerObjects[(int) player].Groups[(int) player].Objects[2].Count;

            case TdObject.tdoArtilery:
                return myState.PlayerObjects[(int) player].Groups[(int) player].Objects[3].Count;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Hides the overlay by disabling both its collider and its renderer. Instance must exist and
    /// have run Initialize, or these fields are null.
    /// </summary>
    static void UnlockScreen()
    {
        Instance._lockScreenCollider.enabled = false;
        Instance._lockScreenRenderer.enabled = false;
    }

    static void LockScreen()
    {
        Instance._lockScreenCollider.enabled = true;
        Instance._lockScreenRenderer.enabled = true;
    }

    /// <summary>
    /// Builds the overlay once, when Unity wakes the instance.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Builds a quad twice the given width and height (20 by 30), textured with one black pixel at
    /// alpha 0.38 under an alpha-blended particle shader. The renderer and collider are added
    /// enabled, so the overlay is active until UnlockScreen runs.
    /// </summary>
    void Initialize()
    {
        float width = 10.0f;
        float height = 15.0f;

        Vector3 size = new Vector3(width, height, 0.0f);

        GameObject visible = gameObject;
        MeshFilter filter = (MeshFilter) visible.AddComponent(typeof(MeshFilter));
        filter.mesh = CreateMesh(width, height);
        _lockScreenRenderer = visible.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        _lockScreenRenderer.material.shader = Shader.Find("Particles/Alpha Blended");
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color(0, 0, 0, 0.38f));
        texture.Apply();
        _lockScreenRenderer.material.mainTexture = texture;
        _lockScreenRenderer.material.color = Color.black;
        _lockScreenRenderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
        // Rotating 90 degrees about the left axis around the origin lays the XY quad flat. The
        // position is set afterwards, because RotateAround also moves the object.
        visible.transform.RotateAround(Vector3.zero, Vector3.left, 90.0f);
        _lockScreenCollider = gameObject.AddComponent<MeshCollider>();
        visible.transform.position = new Vector3(0.0f, 0.33f, 0.0f);
        visible.layer = 13;
    }

    void Update()
    {
    }

    /// <summary>
    /// Role tag for a wrapped object. Within this file it matters only to PutElementInAir's choice
    /// of lift height. Count is last, so its value, 22, equals the number of roles and sizes
    /// Elements.
    /// </summary>
    public enum ElemType
    {
        BuyOrReturnFightersButton,
        BuyOrReturnBombersButton,
        BuyOrReturnArtileryButton,
        SellButton,
        ReturnButton,
        ReadyButton,
        SuperPowerButton,
        Arm,
        GhostSet,
        GhostSets,
        SendFightersButton,
        SendBombersButton,
        Fuel,
        Coins,
        Planet,
        SendFighterButton,
        SendBomberButton,
        
        UpgradeFighters,
        UpgradeBombers,
        UpgradeArtilery,
        UpgradeBase,
        CloseUpgrades,

        Count
    }

    /// <summary>
    /// Pairs a scene object with its owner and role, and remembers the world position it had when
    /// wrapped, so it can be raised for the tutorial and put back.
    /// </summary>
    [Serializable]
    public class Elem
    {
        /// <summary>
        /// The lift height starts at 0.5. The upgrade roles switch it to 1.5 on their first lift,
        /// and it stays 1.5 for that wrapper.
        /// </summary>
        float _height = .5f;
        public Elem(PlayerColor player, GameObject body, ElemType type)
        {
            Player = player;
            Body = body;
            Type = type;
            // InitPosition is captured only here, so RestoreElement returns to where the object
            // was when the wrapper was built.
            InitPosition = body.transform.position;
        }

        public PlayerColor Player
        {
            get
            {
                return _player;
            }
            set
            {
                _player = value;
            }
        }
        public GameObject Body
        {
            get
            {
                return _body;
            }
            set
            {
                _body = value;
            }
        }
        public ElemType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public Vector3 InitPosition
        {
            get
            {
                return _initPosition;
            }
            set
            {
                _initPosition = value;
            }
        }

        /// <summary>
        /// Keeps x and z from InitPosition and sets only y, so repeated calls place the object at
        /// the same spot instead of stacking. The bomber and artillery upgrade wrappers carry the
        /// UpgradeFighters role, so they also rise to 1.5.
        /// </summary>
        public void PutElementInAir()
        {
            if (Type == ElemType.CloseUpgrades || 
                Type == ElemType.UpgradeFighters ||
                Type == ElemType.UpgradeBombers ||
                Type == ElemType.UpgradeArtilery ||
                Type == ElemType.UpgradeBase)
            {
                _height = 1.5f;
            }
            Vector3 pos = InitPosition;
            pos.y = _height;
            Body.transform.position = pos;
        }

        /// <summary>
        /// Moves the object back to its captured position, whatever height it was lifted to.
        /// </summary>
        public void RestoreElement()
        {
            Body.transform.position = InitPosition;
        }

        PlayerColor _player;
        GameObject _body;
        ElemType _type;
        Vector3 _initPosition;
    }

    /// <summary>
    /// One slot per ElemType, 22 in total, all null at creation.
    /// </summary>
    public Elem[] Elements = new Elem[(int)ElemType.Count];

    /// <summary>
    /// Maps a unit type to its wrapper. tdoFactory gives the return button on the planet base, and
    /// any unlisted type gives null.
    /// </summary>
    static Elem DetermineButtonType(TdObject unitType, PlayerColor player)
    {
        switch (unitType)
        {
            case TdObject.tdoFactory:
                return GetReturnButton(player);
            case TdObject.tdoArtilery:
                return GetArtileryButton(player);
            case TdObject.tdoBomber:
                return GetBomberButton(player);
            case TdObject.tdoFighter:
                return GetFighterButton(player);
            default:
                return null;

        }
    }

    /// <summary>
    /// Each getter builds a new wrapper on every call, so the captured position is the object's
    /// position at that moment.
    /// </summary>
    static Elem GetFighterButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Arms.FighterArm.gameObject,
                ElemType.BuyOrReturnFightersButton);
        return table;
    }

    static Elem GetBomberButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Arms.BomberArm.gameObject,
                ElemType.BuyOrReturnBombersButton);
        return table;

    }

    static Elem GetArtileryButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Arms.ArtileryArm.gameObject,
                ElemType.BuyOrReturnArtileryButton);
        return table;
    }

    static Elem GetReturnButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Base.gameObject,
                ElemType.ReturnButton);
        return table;

    }

    /// <summary>
    /// The super power and ready wrappers are tagged ReturnButton, so PutElementInAir lifts them to
    /// the default 0.5.
    /// </summary>
    static Elem GetSuperPowerButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Corner.Driver.GetSuperPowerButton(),
                ElemType.ReturnButton);
        return table;
    }

    static Elem GetReadyButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Corner.Driver.ReadyButton.gameObject,
                ElemType.ReturnButton);
        return table;
    }

    static Elem GetSelectorButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Arms.SelectingArm.gameObject,
                ElemType.Arm);
        return table;
    }

    static Elem GetGhostSetsButton(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Ghosts.gameObject,
                ElemType.GhostSets);
        return table;
    }

    /// <summary>
    /// Assumes a ghost set exists for oppColor; the tutorial step checks this before calling.
    /// </summary>
    static Elem GetGhostSetButton(PlayerColor player, PlayerColor oppColor)
    {

        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.Ghosts.GetGhostSetByColor(oppColor).gameObject,
                ElemType.GhostSet);
        return table;
    }

    static Elem GetPlanet(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).MyPlanet.gameObject,
                ElemType.Planet);
        return table;
    }

    /// <summary>
    /// Wraps the parent of the fuel number display, tagged Planet, so the whole fuel block moves
    /// when lifted.
    /// </summary>
    static Elem GetFuel(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.Driver.FuelNo.transform.parent.gameObject,
                ElemType.Planet);
        return table;
    }

    static Elem GetCoins(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.Driver.CoinsNo.transform.parent.gameObject,
                ElemType.Coins);
        return table;
    }

    /// <summary>
    /// The upgrade getters wrap level buttons on the corner's UpgradePanel. These lift higher than
    /// other wrappers, as set in PutElementInAir.
    /// </summary>
    static Elem GetUpgradeFighters(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.UpgradePanel.Buttons.FightersLevel.gameObject,
                ElemType.UpgradeFighters);
        return table;
    }

    static Elem GetUpgradeBombers(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.UpgradePanel.Buttons.BombersLevel.gameObject,
                ElemType.UpgradeFighters);
        return table;
    }


    static Elem GetUpgradeArtilery(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.UpgradePanel.Buttons.ArtileryLevel.gameObject,
                ElemType.UpgradeFighters);
        return table;
    }

    static Elem GetCloseUpgrades(PlayerColor player)
    {
        Elem table =
            new Elem(player,
                CornerManager.GetPanelByColor(player).Corner.UpgradePanel.BackButton.gameObject,
                ElemType.CloseUpgrades);
        return table;
    }

    /// <summary>
    /// Builds a quad with corners at plus and minus width and height, at z 0.01, so its full size
    /// is twice the arguments. Triangles (0,1,2) and (0,2,3) split it along the diagonal from the
    /// first vertex to the third, and normals are recomputed from that winding.
    /// </summary>
    Mesh CreateMesh(float width, float height)
    {
        Mesh m = new Mesh();
        m.name = "ScriptedMesh";

        m.vertices = new[]
        {
            new Vector3(-width, -height, 0.01f),
            new Vector3(width, -height, 0.01f),
            new Vector3(width, height, 0.01f),
            new Vector3(-width, height, 0.01f)
        };

        m.uv = new[]
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(1, 0)
        };

        m.triangles = new[] {0, 1, 2, 0, 2, 3};
        m.RecalculateNormals();
        return m;
    }
}
