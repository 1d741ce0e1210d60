using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ShipRace table. It knows every seat's ship by number (shipID - 1, kept after sinking so the
/// HUD can still show a wreck's health) and the ships still afloat, which it hands out ordered
/// with Ship.CompareTo (healthiest first).
/// </summary>
public static class ShipManager
{
    private static Ship[] _seats = new Ship[0];
    private static List<Ship> _afloat = new List<Ship>();

    /// <summary>
    /// Starts a race with these ships, index = number.
    /// </summary>
    public static void SetShips(Ship[] ships)
    {
        _seats = (Ship[])ships.Clone();
        _afloat = new List<Ship>();
        foreach (Ship ship in ships)
        {
            if (ship != null && ship.IsAlive())
            {
                _afloat.Add(ship);
            }
        }
    }

    /// <summary>
    /// An insertion sort with Ship.CompareTo: healthiest first, ships of equal health in seat order.
    /// </summary>
    static List<Ship> Ordered(List<Ship> ships)
    {
        List<Ship> ordered = new List<Ship>();
        foreach (Ship ship in ships)
        {
            int i = 0;
            while (i < ordered.Count && ordered[i].CompareTo(ship) <= 0)
            {
                i++;
            }
            ordered.Insert(i, ship);
        }
        return ordered;
    }

    public static int ShipsCount()
    {
        return _seats.Length;
    }

    /// <summary>
    /// The ships afloat (still in the table).
    /// </summary>
    public static int Count()
    {
        return _afloat.Count;
    }

    public static bool OnlyOneLeft()
    {
        return _afloat.Count <= 1;
    }

    /// <summary>
    /// Drops the sunk (and destroyed) ships from the table.
    /// </summary>
    public static void DeleteFromTable()
    {
        _afloat.RemoveAll(ship => ship == null || !ship.IsAlive());
    }

    /// <summary>
    /// The ship of a seat, afloat or not; null for a number without a ship.
    /// </summary>
    public static Ship GetShipByNumber(int number)
    {
        if (number < 0 || number >= _seats.Length)
        {
            return null;
        }
        return _seats[number];
    }

    /// <summary>
    /// The ships afloat, healthiest first.
    /// </summary>
    public static List<Ship> GetShips()
    {
        return Ordered(_afloat);
    }

    public static List<Ship> GetShipsOnTrack(int track)
    {
        List<Ship> ships = new List<Ship>();
        foreach (Ship ship in GetShips())
        {
            if (ship.RealPosition != null && ship.RealPosition.Track == track)
            {
                ships.Add(ship);
            }
        }
        return ships;
    }

    /// <summary>
    /// Lines up the ships sharing a lane one behind another, the healthiest in front.
    /// </summary>
    public static void RearangeShipsOnTrack(int track)
    {
        List<Ship> ships = GetShipsOnTrack(track);
        for (int row = 0; row < ships.Count; row++)
        {
            ships[row].RealPosition.SetRow(row);
        }
    }
}
