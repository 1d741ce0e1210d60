/*
 * Exposes a path's waypoint transforms and draws them in the editor as spheres joined in order.
 * GetWaypoints returns the stored array as it stands.
 */
using UnityEngine;

public class WaypointsDraw : MonoBehaviour 
{
	public Transform[] waypoints;
	public Color GizmoLineColor = Color.green;
	public Color GizmoPointColor = Color.red;
	public float pointRadius = 0.5f;
	
	public Transform[] GetWaypoints()
	{
		return waypoints;
	}
	
	void OnDrawGizmos()
	{
		// Every gizmo pass rebuilds the array from child Waypoint components in hierarchy order,
		// which also sets the path that GetWaypoints returns.
		Waypoint[] waypointScripts = transform.GetComponentsInChildren<Waypoint>();
		waypoints = new Transform[waypointScripts.Length];
		
		for(int i=0; i<waypointScripts.Length; i++)
		{
			waypoints[i]=waypointScripts[i].transform;
		}
		
		if(waypoints.Length > 0)
		{
			for(int i=0; i<waypoints.Length; i++)
			{
				Gizmos.color = GizmoPointColor;
				Gizmos.DrawWireSphere(waypoints[i].position, pointRadius);
				
				if(i > 0)
				{
					Gizmos.color = GizmoLineColor;
					Gizmos.DrawLine(waypoints[i-1].position, waypoints[i].position);
				}
			}
		}
	}
}
