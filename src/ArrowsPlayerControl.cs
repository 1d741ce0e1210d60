using UnityEngine;

/// <summary>
/// An Octopus seat: fireworksOrigin is where its answer texts, score numbers and sounds appear,
/// and pointsEarned is its total over the rounds.
/// </summary>
public class ArrowsPlayerControl : MonoBehaviour
{
    public Transform fireworksOrigin;
    public int pointsEarned;
}
