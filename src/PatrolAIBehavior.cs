/*
 * Walks an enemy around a loop of waypoints taken from its PatrolWaypointGroup, pausing at each
 * for its waitTime. When idle, Update starts at the first waypoint. MoveTowardsWaypoint hands the
 * target to the motor, the motor's arrival event starts a wait coroutine, and that coroutine moves
 * on to the next index, wrapping to the start. Each Update first lets the enemy switch behaviors
 * based on the closest visible player.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CharacterMotor2D))]
public class PatrolAIBehavior : BaseAIBehavior
{
	public enum PatrolState
	{
		Idle,
		WaitingAtWaypoint,
		MovingToWaypoint
	}

	readonly bool DEBUG_ENABLED = false;

	PatrolState state = PatrolState.Idle;

	public PatrolWaypointGroup waypointGroup;

	PatrolWaypoint previousWaypoint;
	PatrolWaypoint currentWaypoint;
	/// <summary>
	/// Set with IndexOf, which returns the first match, so a waypoint listed twice always continues
	/// from its first slot.
	/// </summary>
	int currentWaypointIndex = 0;

	List<PatrolWaypoint> waypoints = new List<PatrolWaypoint>();

	[Range(0.1f, 8.0f)]
	public float patrolSpeed = 1.0f;

	protected override void Awake()
	{
		base.Awake();

		motor.onMovedToPoint += HandleOnMovedToPoint;
	}

	protected override void Start()
	{
		base.Start();

		if (waypointGroup)
		{
			// Uses the group's null-free list itself rather than a copy; with no group the list
			// stays empty and the enemy never starts moving.
			waypoints = waypointGroup.Waypoints;
		}
		else
		{
			Debug.LogErrorFormat("<color=red>Missing assigned WaypointGroup in [PatrolAIBehavior] for {0}</color>", gameObject);
		}
	}

	public override void ActivateBehavior(bool active)
	{
		base.ActivateBehavior(active);

		if (active == true)
		{
			if (motor != null)
			{
				motor.moveSpeed = patrolSpeed;
			}

			// music reset to default
			MusicManager musicManager = Toolbox.FindRequiredComponent<MusicManager>();
			musicManager.RequestDefault();
		}
	}

	protected override void Update()
	{
		base.Update();

		// if we switched to another AI behavior, return early
		if (enemy.SwitchStateForPlayer(sight.closestVisiblePlayer) == true)
			return;

		// WaitingAtWaypoint has no handler here; the wait coroutine moves the patrol on.
		if (state == PatrolState.Idle)
		{
			DoIdle();
		}

		if (state == PatrolState.MovingToWaypoint)
		{
			DoMovingToWaypoint();
		}
	}

	void DoIdle()
	{
		// start moving towards our first waypoint
		if (waypoints.Count > 0)
		{
			MoveTowardsWaypoint(waypoints.FirstOrDefault());
		}
	}

	void DoMovingToWaypoint()
	{
		// if we're not moving, continue on to the next waypoint
		if (motor.GetState() == CharacterMotor2D.CharacterMotor2DState.Stopped)
		{
			// If the motor was stopped mid-route, the same target is issued again, which also sets
			// previousWaypoint equal to currentWaypoint.
			MoveTowardsWaypoint(currentWaypoint);
		}
	}

	void MoveTowardsWaypoint(PatrolWaypoint waypoint)
	{
		previousWaypoint = currentWaypoint;
		currentWaypoint = waypoint;

		if (DEBUG_ENABLED) Debug.LogFormat("[PatrolAIBehavior] Moving towards waypoint: {0} from {1}", currentWaypoint, previousWaypoint);

		// if we're trying to move towards null, 
		// stop and quit
		if (currentWaypoint == null)
		{
			if (DEBUG_ENABLED) Debug.LogWarningFormat("[PatrolAIBehavior] CurrentWaypoint is null, stopping");

			// Idle makes the next Update restart the loop from the first waypoint.
			state = PatrolState.Idle;
			motor.Stop();
			return;
		}

		// update our current waypoint index
		currentWaypointIndex = waypoints.IndexOf(currentWaypoint);

		state = PatrolState.MovingToWaypoint;

		motor.MoveToPoint(currentWaypoint.position);
	}

	void HandleOnMovedToPoint(Vector3 point)
	{
		// ignore motor events while this behavior is inactive
		if (!isActiveAndEnabled)
			return;

		// Any reported arrival starts the wait, using currentWaypoint's waitTime.
		state = PatrolState.WaitingAtWaypoint;

		StartCoroutine(WaitAtWaypointCoroutine());
	}

	void MoveTowardsNextWaypoint()
	{
		// Modulo wraps the loop: with three waypoints, index 2 leads back to 0.
		int nextWaypointIndex = (currentWaypointIndex + 1) % waypoints.Count;
		PatrolWaypoint nextWaypoint = waypoints.ElementAtOrDefault(nextWaypointIndex);

		MoveTowardsWaypoint(nextWaypoint);
	}

	IEnumerator WaitAtWaypointCoroutine()
	{
		yield return new WaitForSeconds(currentWaypoint.waitTime);

		MoveTowardsNextWaypoint();
	}

	void OnDrawGizmos()
	{
		PatrolWaypoint firstWaypoint = waypoints.FirstOrDefault();

		if (Application.isEditor && isActiveAndEnabled)
		{
			Gizmos.color = Color.red;

			// draw line between us and our first waypoint
			if (!Application.isPlaying && firstWaypoint != null)
			{
				// Edit mode shows where the patrol begins; play mode shows the current target
				// instead.
				Gizmos.DrawLine(transform.position, waypoints[0].position);
			}

			// draw line between us and our target waypoint
			if (Application.isPlaying && currentWaypoint != null)
			{
				Gizmos.DrawLine(transform.position, currentWaypoint.position);
			}
		}
	}
}
