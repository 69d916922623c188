using System.Collections.Generic;
using UnityEngine;

public class PatrolWaypointGroup : MonoBehaviour
{
	[SerializeField]
	List<PatrolWaypoint> waypoints = new List<PatrolWaypoint>();

	// cache a version of the waypoints that removes nulls
	// in case someone deletes one before play
	List<PatrolWaypoint> cleanedWaypoints = new List<PatrolWaypoint>();

	/// <summary>
	/// Cleaned once at startup; later deletions are not reflected in Waypoints.
	/// </summary>
	void Awake()
	{
		cleanedWaypoints = GetCleanedWaypoints();
	}

	public List<PatrolWaypoint> Waypoints
	{
		get { return cleanedWaypoints; }
	}

	List<PatrolWaypoint> GetCleanedWaypoints()
	{
		List<PatrolWaypoint> cleaned = new List<PatrolWaypoint>();

		foreach (PatrolWaypoint waypoint in waypoints)
		{
			if (waypoint != null)
				cleaned.Add(waypoint);
		}

		return cleaned;
	}

	void OnDrawGizmos()
	{
		// use the cleaned waypoints in playmode
		List<PatrolWaypoint> waypoints = (Application.isPlaying) ? cleanedWaypoints : this.waypoints;

		// draw cleaned waypoint connections
		Gizmos.color = Color.yellow;

		for (int i = 0; i < waypoints.Count; i++)
		{
			if (waypoints[i] == null) continue;

			if (i > 0)
			{
				if (waypoints[i - 1] == null) continue;

				// draw lines between the points
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(waypoints[i - 1].position, waypoints[i].position);

				// draw line between end of loop
				if (i == waypoints.Count - 1)
				{
					// A null first entry skips only the closing segment of the loop.
					if (waypoints[0] == null) continue;

					Gizmos.DrawLine(waypoints[i].position, waypoints[0].position);
				}
			}
		}
	}
}
