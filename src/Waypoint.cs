/*
 * Marker component. WaypointsDraw collects the child objects that carry it as path points.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
}
