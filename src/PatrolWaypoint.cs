/*
 * Marks one patrol stop: position reads and writes its transform, and waitTime sets the pause
 * there.
 */
using UnityEngine;

public class PatrolWaypoint : MonoBehaviour
{
	[Tooltip("When an AI reaches this waypoint, it can wait a bit before continuing. Value is in seconds.")]
	public float waitTime = 0.0f;

	public Vector3 position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}
}
