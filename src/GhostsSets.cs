/*
 * Holds a planet's three GhostsSet objects and passes calls on to each of them. Start loads their
 * models, then sets each set's local yaw and AttackDirection. Red and Green planets share one yaw
 * layout and Blue and Yellow the other, and the middle set's angle depends on the screen's aspect.
 * The bomber and fighter methods act only on the set whose index matches the selecting arm's
 * CurrentPosition. The code needs at least three entries in Ghosts and an assigned Planet.
 */
using UnityEngine;

public class GhostsSets : MonoBehaviour {

    public NewPlanet Planet;
    public GhostsSet[] Ghosts;
    public TdObject LastSentUnit;

	// Use this for initialization
	void Start () {
	    foreach (var ghost in Ghosts)
	    {
	        ghost.LoadModels();
	    }



        //set rotation
        if(Planet.MyColor == PlayerColor.Red || Planet.MyColor == PlayerColor.Green)
        {
            Ghosts[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
            // Atan2(height, width) converted to degrees is the angle of the screen diagonal; at
            // 1920x1080 it is about 29.4, giving a yaw near 299.4. The other branch gives about
            // 60.6.
            Ghosts[1].transform.localRotation = Quaternion.Euler(new Vector3(0, (270f + Mathf.Atan2(Screen.height,Screen.width) / Mathf.PI * 180), 0));
            Ghosts[2].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
	        // Each colour's three sets face the other three colours, one each, in a fixed order of
	        // indexes.
	        if(Planet.MyColor == PlayerColor.Red)
	        {
                Ghosts[0].AttackDirection = PlayerColor.Blue;
                Ghosts[1].AttackDirection = PlayerColor.Green;
	            Ghosts[2].AttackDirection = PlayerColor.Yellow;
	        }
	        else
	        {
                Ghosts[0].AttackDirection = PlayerColor.Yellow;
                Ghosts[1].AttackDirection = PlayerColor.Red;
                Ghosts[2].AttackDirection = PlayerColor.Blue;
	        }
        }
        else
        {
            Ghosts[0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            Ghosts[1].transform.localRotation = Quaternion.Euler(new Vector3(0, (90f - Mathf.Atan2(Screen.height, Screen.width) / Mathf.PI * 180), 0));
            Ghosts[2].transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
	        if(Planet.MyColor == PlayerColor.Blue)
	        {
                Ghosts[0].AttackDirection = PlayerColor.Green;
                Ghosts[1].AttackDirection = PlayerColor.Yellow;
                Ghosts[2].AttackDirection = PlayerColor.Red;
	        }
	        else
	        {
                Ghosts[0].AttackDirection = PlayerColor.Red;
                Ghosts[1].AttackDirection = PlayerColor.Blue;
                Ghosts[2].AttackDirection = PlayerColor.Green;                
	        }
        }
	}
	
    /// <summary>
    /// Returns true as soon as any set reports clicking; null entries are skipped here, though not
    /// in the other loops.
    /// </summary>
    public bool PerformingClicking()
    {
        foreach (GhostsSet g in Ghosts)
        {
            if (g != null)
                if (g.PerformingClicking())
                    return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the sets, then refreshes levels, then zeroes counters. The first-click lock is set on
    /// every set only when this planet belongs to a human player.
    /// </summary>
    public void PrepareForPhase2()
    {
        Show();    
        UpdateLevels();

        ResetCounters();  //zeruje liczniki
        
        foreach (GhostsSet g in Ghosts)
            if (TowerDefense.IsHumanPlayer(Planet.MyColor))
                g.FirstClickHumanPlayerLock = true;
    }
    public void Show()
    {
        foreach (GhostsSet ghost in Ghosts)
            ghost.gameObject.SetActive(true);
    }

    public void Hide()
    {
        foreach (GhostsSet ghost in Ghosts)
            ghost.gameObject.SetActive(false);
    }

    public void BackHomeBombers(int amount)
    {
        // CurrentPosition is used directly as the index, so it must be 0 to 2.
        GhostsSet active = Ghosts[Planet.Arms.SelectingArm.CurrentPosition];
        active.BomberButton.BackHomeBombers(amount);
    }

    public bool CheckAnyBombersLeft()
    {
        GhostsSet active = Ghosts[Planet.Arms.SelectingArm.CurrentPosition];
        return active.BomberButton.AnyBombersLeft();
    }

    public void BackHomeFighters(int amount)
    {
        GhostsSet active = Ghosts[Planet.Arms.SelectingArm.CurrentPosition];
        active.FighterButton.BackHomeFighters(amount);
    }

    public bool CheckAnyFightersLeft()
    {
        GhostsSet active = Ghosts[Planet.Arms.SelectingArm.CurrentPosition];
        return active.FighterButton.AnyFigthersLeft();
    }

    /// <summary>
    /// Returns the first set aimed at the colour, or null when none is, as for the planet's own
    /// colour.
    /// </summary>
    public GhostsSet GetGhostSetByColor(PlayerColor color)
    {

        foreach (GhostsSet g in Ghosts)
        {
            if (g.AttackDirection == color) return g;
        }



        return null;

    }

    public void UpdateLevels()
    {
        foreach (var ghost in Ghosts)
        {
            ghost.UpdateLevels();
        }
    }

    public void ResetCounters()
    {
        foreach (var ghost in Ghosts)
        {
            ghost.ResetCounters();
        }
    }

    /// <summary>
    /// Refreshes the bomber and fighter counters of every set.
    /// </summary>
    public void UpdateCounters(bool WithFeedback)
    {
        foreach (var ghost in Ghosts)
        {
            ghost.BomberButton.UpdateCounter(WithFeedback);
            ghost.FighterButton.UpdateCounter(WithFeedback);
        }
    }
}
