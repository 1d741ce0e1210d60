/*
 * Static facade over the GUI corners: every helper fetches GuiCorners.AllGuiCorners() and applies
 * one action to each corner's panel or planet, and the PrepareForPhase methods chain these helpers
 * in a fixed order. Awake records the instance and disables the camera component on the object
 * named "Main Camera". InitGameInfo is expected to run first, since it gives each panel the
 * PlayerData that phase 1 reads.
 */
using UnityEngine;

public class CornerManager : MonoBehaviour
{
	private static CornerManager Instance = null;

	private void Awake()
	{
		Instance = this;

		// If no object named "Main Camera" exists, Awake ends without touching any camera.
		GameObject go = GameObject.Find("Main Camera"); 
		if (go == null)
		{					
			return;
		}
		
		Camera mainCamera = go.GetComponent<Camera>();
		if (go != null)
		{
			mainCamera.enabled = false;
		}	
	}
	
	private void OnDestroy()
	{
		// Only the registered instance clears the static field, so destroying a stale copy leaves
		// a newer instance in place.
		if (this == Instance)
		{
			Instance = null;
			DebugLayer.SendLog("[OnDestroy] CornerManager", DebugLayer.MessagePriority.LEVEL_ALL);
		}
	}

	/// <summary>
	/// Player state is refreshed and minimum unit amounts are set before the spending panel is
	/// shown and the planets are prepared.
	/// </summary>
	public static void PrepareForPhase1()
	{
		UpdatePlayersState();
		SetMinUnitAmountsForAllCorners();
		ShowSpendingPanel();
		PreparePlanetsForPhase1();
	}

	/// <summary>
	/// Unlike phase 1, the spending panel is shown before player state is refreshed, and minimum
	/// amounts are left unchanged.
	/// </summary>
	public static void PrepareForPhase2()
	{
		ShowSpendingPanel();
		UpdatePlayersState();
		PreparePlanetsForPhase2();
	}

	public static void PrepareForPhase3()
	{
		PreparePlanetsForPhase3();
	}

	public static void HideLoses()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.MyPlanningPanel.HideLoses();
		}
	}

	public static void HideGhosts()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.MyPlanningPanel.HideGhosts();
		}
	}

	public static void ShowSpendingPanel()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.ShowSpendindPanel();
		}
	}

	public static void HideSpendindPanel()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.HideSpendindPanel();
		}
	}

	public static void ShowPlanningPanel()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.ShowPlanningPanel();
		}
	}

	public static void HidePlanningPanel()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.HidePlanningPanel();
		}
	}

	public static void HideSelectCircles()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			guiCorner.Panel.MyPlanningPanel.UnselectAll();
		}
	}

	public static CornerPanel GetPanelByColor(PlayerColor color)
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			// Returns the first panel with a matching color, or null when no corner has that
			// color.
			if (guiCorner.Panel.Color == color)
			{
				return guiCorner.Panel;
			}
		}

		return null;
	}


	public static void SetPlayerDefsForAllCorners()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			// Replaces each panel's PlayerData with a fresh TDPlayer built from the current player
			// definition of that color, discarding earlier values.
			guiCorner.Panel.PlayerData = new TDPlayer(GameState.GetPlayerDefByColor(guiCorner.Panel.Color));
		}
	}

	public static void SetMinUnitAmountsForAllCorners()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			// Reads the PlayerData assigned by SetPlayerDefsForAllCorners.
			guiCorner.Panel.PlayerData.SetMinUnitAmounts();
		}
	}
	
	public static void InitGameInfo()
	{
		SetPlayerDefsForAllCorners();
	}
	
	public static void UpdatePlayersState()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{
			// Passes each panel the current player definition for its color through SetState;
			// PlayerData itself is left as is.
			TdPlayerDef tdPlayerDef = GameState.GetPlayerDefByColor(guiCorner.Panel.Color);
			guiCorner.Panel.SetState(tdPlayerDef);
		}
	}
	
	private static void PreparePlanetsForPhase1()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{	
			guiCorner.Panel.Corner.Planet.PrepareForPhase1();
		}
	}

	private static void PreparePlanetsForPhase2()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{	
			// Corners with no planet are skipped.
			if (guiCorner.Panel.Corner.Planet != null)
			{
				guiCorner.Panel.Corner.Planet.PrepareForPhase2();
			}
		}
	}

	private static void PreparePlanetsForPhase3()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{	
			if (guiCorner.Panel.Corner.Planet != null)
			{
				guiCorner.Panel.Corner.Planet.PrepareForPhase3();
			}
		}
	}

	public static void LockPanels()
	{
		GuiCorners guiCorners = GuiCorners.AllGuiCorners();
		foreach (GuiCorner guiCorner in guiCorners.Corners)
		{	
			guiCorner.Panel.Corner.LockPanel.SetActive(true);
		}
	}

}
