/*
 * Reflects clash results onto the corner panels of the players involved. The helpers read each
 * group's unit counts and last-clash losses and turn them into loss badges, model or ghost
 * visibility, and inventory selections. The Objects slots are read by index, where 1 maps to
 * fighters, 2 to bombers and 3 to artillery. Defender results go to the owner's inventory buttons,
 * while attacker results go to the track buttons that match the attack direction on the planning
 * panel. Which units get selected depends on the clash phase and subphase.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackVisualizer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one stored.
    /// </summary>
    private static AttackVisualizer Instance = null;

    void Awake()
    {
        Instance = this;
    }
    
    public static void DisplayBeforeAttack(TdClashParticip ClashUnits, ClashPhase Phase, ClashSubPhase SubPhase)
    {
    }

    public static void DisplayAfterAttack(TdClashParticip ClashUnits, ClashPhase Phase, ClashSubPhase SubPhase)
    {
    }

    /// <summary>
    /// Updates the defender first, then every attacking group in list order.
    /// </summary>
    private static void SetLoses(TdClashParticip ClashUnits)
    {
        SetLosesForDefender(ClashUnits.Defender);

        foreach (Group attacker in ClashUnits.Attackers)
        {
            SetLosesForAttacker(attacker);
        }
    }

    private static void SetLosesForDefender(Group group)
    {
        CornerPanel panel = CornerManager.GetPanelByColor(group.Owner);
        // Losses are passed as negatives, so LastClashLost 4 on the artillery slot becomes
        // SetLoses(-4) on the artillery button.
        int loses = group.Objects[3].LastClashLost;
        panel.Inventory.ArtileryButton.SetLoses(-loses);

        loses = group.Objects[2].LastClashLost;
        panel.Inventory.BombersButton.SetLoses(-loses);

        loses = group.Objects[1].LastClashLost;
        panel.Inventory.FightersButton.SetLoses(-loses);
    }

    /// <summary>
    /// Attackers have no artillery slot here, so only bomber (2) and fighter (1) tracks are
    /// updated, on the track picked by the group's direction.
    /// </summary>
    private static void SetLosesForAttacker(Group attacker)
    {
        CornerPanel panel = CornerManager.GetPanelByColor(attacker.Owner);
        TrackButtons track = panel.MyPlanningPanel.GetTrackInDirection(attacker.Direction);

        int loses = attacker.Objects[2].LastClashLost;
        int left = attacker.Objects[2].Count;
        track.BomberButton.SetLoses(-loses);
        // With none left the model is hidden, and a ghost is shown only if this clash caused the
        // loss. For example, 0 left and 2 lost shows a ghost, while 0 left and 0 lost shows
        // nothing.
        if (left == 0)
        {
            track.BomberButton.HideModel();
            if (loses > 0)
            {
                track.BomberButton.ShowGhost();
            }
        }
        else
        {
            track.BomberButton.ShowModel();
        }

        loses = attacker.Objects[1].LastClashLost;
        left = attacker.Objects[1].Count;
        track.FighterButton.SetLoses(-loses);

        if (left == 0)
        {
            track.FighterButton.HideModel();
            if (loses > 0)
            {
                track.FighterButton.ShowGhost();
            }
        }
        else
        {
            track.FighterButton.ShowModel();
        }
    }

    /// <summary>
    /// The Far phase leaves artillery out of the selection, Mid and Near include it, and any other
    /// phase selects nothing.
    /// </summary>
    private static void SelectUnits(TdClashParticip ClashUnits, ClashPhase Phase, ClashSubPhase SubPhase)
    {
        if (Phase == ClashPhase.Far)
        {
            SelectDefendersAndAttackersForSubPhase(ClashUnits, SubPhase, false);
        }
        else if (Phase == ClashPhase.Mid)
        {
            SelectDefendersAndAttackersForSubPhase(ClashUnits, SubPhase, true);
        }
        else if (Phase == ClashPhase.Near)
        {
            SelectDefendersAndAttackersForSubPhase(ClashUnits, SubPhase, true);
        }
    }

    /// <summary>
    /// Only the Fighters and Bombers subphases select anything, and both use the same defender
    /// rule.
    /// </summary>
    private static void SelectDefendersAndAttackersForSubPhase(TdClashParticip clashUnits, ClashSubPhase subPhase, bool useArtilery)
    {
        if (subPhase == ClashSubPhase.Fighters)
        {
            SelectDefenders(clashUnits.Defender, useArtilery);
            SelectAttackers(clashUnits.Attackers, TdObject.tdoFighter);
        }
        else if (subPhase == ClashSubPhase.Bombers)
        {
            SelectDefenders(clashUnits.Defender, useArtilery);
            SelectAttackers(clashUnits.Attackers, TdObject.tdoBomber);
        }
    }

    /// <summary>
    /// Clears the selection first, so only unit types still present end up selected, and artillery
    /// counts only when useArtilery is set.
    /// </summary>
    static private void SelectDefenders(Group defender, bool useArtilery)
    {
        CornerPanel panel = CornerManager.GetPanelByColor(defender.Owner);
        panel.Inventory.UnselectAll();
        if (defender.Objects[1].Count > 0)
        {
            panel.Inventory.SelectFighters();
        }
        if (useArtilery && defender.Objects[3].Count > 0)
        {
            panel.Inventory.SelectArtilery();
        }
    }

    /// <summary>
    /// Each unit type whose count has reached zero is unselected and has its loss badge reset to 0.
    /// </summary>
    static private void UnselectDeadUnits(Group defender)
    {
        CornerPanel panel = CornerManager.GetPanelByColor(defender.Owner);
        if (defender.Objects[3].Count == 0)
        {
            panel.Inventory.UnselectArtilery();
            panel.Inventory.ArtileryButton.SetLoses(0);
        }
        if (defender.Objects[2].Count == 0)
        {
            panel.Inventory.UnselectBombers();
            panel.Inventory.BombersButton.SetLoses(0);
        }
        if (defender.Objects[1].Count == 0)
        {
            panel.Inventory.UnselectFighters();
            panel.Inventory.FightersButton.SetLoses(0);
        }
    }

    static private void SelectAttackers(List<Group> attackers, TdObject type)
    {
        foreach (Group attacker in attackers)
        {
            SelectGroup(attacker, type);
            CornerPanel panel = CornerManager.GetPanelByColor(attacker.Owner);
            // Each attacker owner's inventory selection is cleared right after its group is
            // handled.
            panel.Inventory.UnselectAll();
        }
    }

    static private void SelectGroup(Group group, TdObject type)
    {
    }
}
