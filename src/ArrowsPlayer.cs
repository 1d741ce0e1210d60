using UnityEngine;

/// <summary>
/// One Octopus seat's entry in the round ranking. ID is the seat (0..3), time the moment of its
/// correct answer and points its total for the final sort. A new entry has no answer time yet,
/// so a seat that gave no correct answer sorts after every seat that did.
/// </summary>
[System.Serializable]
public class ArrowsPlayer
{
    public int ID;
    public int points;
    public float time = float.MaxValue;
}
