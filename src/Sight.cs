using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The circle trigger sets the range within which players are tracked.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class Sight : MonoBehaviour
{
	readonly bool DEBUG_ENABLED = false;

	List<Player> playersInRange = new List<Player>();
	SortByDistance<Player> sortByDistance;

	public Player closestPlayer
	{
		get;
		protected set;
	}

	public Player closestVisiblePlayer
	{
		get;
		protected set;
	}

	void Awake()
	{
		sortByDistance = new SortByDistance<Player>(transform, true);
	}

	/// <summary>
	/// Recomputed every physics step; both closest values stay null while no player is in range.
	/// </summary>
	void FixedUpdate()
	{
		// sort
		playersInRange.Sort(sortByDistance);

		// reset
		closestPlayer = null;
		closestVisiblePlayer = null;

		// calculate closestPlayer
		if (playersInRange.Count > 0)
		{
			closestPlayer = playersInRange[0];
		}

		// calculate closestVisiblePlayer,
		// start by showing them all, and culling ones that can't be seen
		foreach (Player player in playersInRange)
		{
			bool visible = IsVisible(player);
			if (visible == false)
			{
				continue;
			}

			// assign visible player
			closestVisiblePlayer = player;
			break;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// don't trigger events on movement or waypoint triggers
		if (other.isTrigger == true)
			return;

		// add any players to our 'playersInRange'
		var player = other.gameObject.GetComponent<Player>();
		// The Contains check stops a player with several colliders being added twice and
		// subscribing its death handler twice.
		if (player && !playersInRange.Contains(player))
		{
			playersInRange.Add(player);
			player.onDeath += HandlePlayerDeath;

			if (DEBUG_ENABLED) Debug.LogFormat("[Sight] Player in range: {0} ({1} total)", player, playersInRange.Count);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		// don't trigger events on movement or waypoint triggers
		if (other.isTrigger == true)
			return;

		// remove any players from 'playersInRange'
		var player = other.gameObject.GetComponent<Player>();
		if (player)
		{
			// RemoveAll drops the player even if one of its other colliders is still inside the
			// range.
			playersInRange.RemoveAll(p => p == player);
			player.onDeath -= HandlePlayerDeath;

			if (DEBUG_ENABLED) Debug.LogFormat("[Sight] Player no longer in range: {0} ({1} total)", player, playersInRange.Count);
		}
	}

	bool IsVisible(Player player)
	{
		// this system doesn't account for walls or health state
		// or line of sight, it's okay for all the players to see you at once!
		return true;
	}

	void HandlePlayerDeath(BaseCharacter character)
	{
		Player player = (Player)character;

		// The death subscription is not undone here; it is removed only on trigger exit.
		playersInRange.RemoveAll(p => p == player);
	}
}
