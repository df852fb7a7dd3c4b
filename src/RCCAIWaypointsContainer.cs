/*
 * Holds an ordered list of waypoint transforms and draws them in the editor: a sphere and a
 * 20-unit wire sphere at each, green lines between neighbours and a line closing the loop.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waypoint container.
/// </summary>
public class RCCAIWaypointsContainer : MonoBehaviour
{

    /// <summary>
    /// Waypoints.
    /// </summary>
    public List<Transform> waypoints = new List<Transform>();

    // Visible editor gizmos.
    void OnDrawGizmos()
    {

        // For all waypoints.
        for (int i = 0; i < waypoints.Count; i++)
        {

            if (!waypoints[i])
                continue;
            Gizmos.color = new Color(0f, 1f, 1f, .3f);
            Gizmos.DrawSphere(waypoints[i].transform.position, 2f);
            Gizmos.DrawWireSphere(waypoints[i].transform.position, 20f);

            if (i < waypoints.Count - 1 && waypoints[i] && waypoints[i + 1] && waypoints.Count > 0)
            {
                Gizmos.color = Color.green;
                if (i < waypoints.Count - 1)
                    Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);

                // The closing line is drawn only when there are at least three waypoints, and then
                // once again for each i below Count - 2.
                if (i < waypoints.Count - 2 && waypoints[0] && waypoints[waypoints.Count - 1])
                    Gizmos.DrawLine(waypoints[waypoints.Count - 1].position, waypoints[0].position);

            }

        }

    }

}
