/*
 * Static access point to the four player corners held by one scene instance. Each helper loops
 * over the Corners array and forwards a call to each corner: readiness checks, counter and
 * production updates, panel hiding, super-power labels, rocket and bomb buttons, and the
 * end-of-game animation. All static calls go through Instance, so Awake must have run first.
 */
using UnityEngine;

// Class that controls 3D oobjects belonging to every corner.

public class GuiCorners : MonoBehaviour
{
    public GuiCorner[] Corners;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only when it still points to this object.
    /// </summary>
    private static GuiCorners Instance=null;
    private void Awake()
    {
        Instance = this;
    }

    public static GuiCorners AllGuiCorners()
    {
        return Instance;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            DebugLayer.SendLog("[OnDestroy] GuiCorners", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    /// <summary>
    /// Returns the first corner with the given color, or null if there is none.
    /// </summary>
    public static GuiCorner GetGuiCornerByColor(PlayerColor color)
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            if (corner.Color == color)
            {
                return corner;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true only if every corner reports ready, which includes an empty Corners array.
    /// </summary>
    public static bool AreAllPlayersReady()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            if (!corner.IsPlayerReady())
            {
                return false;
            }
        }
        return true;
    }

    public static void SetAllPlayersUnready()
    {
        foreach( GuiCorner corner in Instance.Corners )
        {
            corner.SetUnready();
        }
    }


    public static void UpdateCounters()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.Panel.Inventory.UpdateState();
        }
    }

    public static void UpdateFactoryProduction()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.UpdateFactoryProduction();
        }
    }

    public static void HideAllPanels()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.UpgradePanel.Hide();
            corner.Planet.ShowCounters();
            corner.Driver.HideSuperPowerLabel();
        }
    }

    public static void SetSuperPowers()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            // Each corner's super-power bar and name come from its own player's current super
            // power.
            TdGameState WorldState = GameState.GetState();

            corner.Driver.SetSuperPowerBar(corner.Color);
            corner.Driver.SetSuperPowerName(TdGameParamDef.GetSuperpowerName(WorldState.GetPlayerByColor(corner.Color).GetActualSuperpower()));
        }
    }

    public static void HideAllBigCounters()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.BiggerCounter.HideCounters();
        }
    }

    public static void SetRocketButton()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.Planet.SetRocketButton();
        }
    }

    public static void SetBombButton()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.Planet.SetBombButton();
        }
    }

    /// <summary>
    /// Turns the whole corners object on or off, which also affects Panel and every corner under
    /// it.
    /// </summary>
    public static void Show( bool show )
    {
        Instance.gameObject.SetActive(show);
    }

    public static void InitGameInfo()
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.InitGameInfo();
        }
    }

    /// <summary>
    /// Corners are deactivated first. A bomb-coin win plays each corner's bomb explosion for the
    /// winner, while a rocket win adds no corner effect. The return value is a fixed 3 seconds.
    /// </summary>
    public static float PlayEndAnimation(PlayerColor winner, TdFinishCondition condition)
    {
        SetCornersActive(false);

        foreach (GuiCorner corner in Instance.Corners)
        {
            switch (condition)
            {
                case TdFinishCondition.BombCoinsLimit:
                    corner.PlayBombExplosion(winner);
                    break;

                case TdFinishCondition.BuildRocket:
                    break;
            }
        }

        return 3.0f;
    }

    public static void SetCornersActive(bool val)
    {
        foreach (GuiCorner corner in Instance.Corners)
        {
            corner.gameObject.SetActive(val);
        }
    }

    /// <summary>
    /// The InfoPanel is read from the same game object as this component.
    /// </summary>
    public static InfoPanel Panel()
    {
        return Instance.gameObject.GetComponent<InfoPanel>();
    }
};
