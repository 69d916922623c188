/*
 * Drives an enemy that chases the closest visible player, dropping breadcrumb positions as it
 * goes, then walks that trail back and hands the enemy to patrol. Update runs the handler for the
 * current LoveState, and handlers change state through SetState, which can start the return walk
 * at once. The trail is a stack: DoChasing pushes positions, DoReturningToPatrol steers to the top
 * one, and HandleMovedToPoint pops it when the motor reports arrival.
 */
using UnityEngine;

public partial class LoveAIBehavior : BaseAIBehavior
{
	public enum LoveState
	{
		Idle,
		Chasing,
		Merging,
		Sad,
		ReturningToPatrol
	}

	private const string EVENT_ACTIVATE_LOVE = "Play_AggroLoveMode";

	readonly bool DEBUG_ENABLED = false;

	LoveState state;

	BigHeartBubbleEffect bigHeartPlayer;
	BigHeartBubbleEffect bigHeartFemaleGerm;

	[SerializeField, Range(0.1f, 8.0f)]
	float chaseSpeed = 2.0f;

	/// <summary>
	/// Inside this distance a chasing enemy stops and shows hearts; beyond it an idle enemy starts
	/// chasing.
	/// </summary>
	[SerializeField]
	float idleRange = 1.0f;
	/// <summary>
	/// Larger than idleRange, so slow motion starts before the enemy stops: at a distance of 1.2 it
	/// is still moving while time is slowed.
	/// </summary>
	float slowmotionRange = 1.55f;

	/// <summary>
	/// Last in, first out, so the return walk visits positions newest first and ends where chasing
	/// began.
	/// </summary>
	System.Collections.Generic.Stack<Vector3> breadcrumbs = new System.Collections.Generic.Stack<Vector3>();
	Vector3 lastBreadcrumb = Vector3.zero;
	float minBreadcrumbDistance = 0.5f;

	protected override void Awake()
	{
		base.Awake();

		// Fires for every arrival the motor reports, in any state; HandleMovedToPoint acts only
		// while ReturningToPatrol.
		motor.onMovedToPoint += HandleMovedToPoint;
		enemy.onDeath += HandleDeath;
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void ActivateBehavior(bool active)
	{
		base.ActivateBehavior(active);

		if (active == true)
		{
			if (motor != null)
			{
				motor.moveSpeed = chaseSpeed;
			}

			StartBigHeartEffect();

			// play love SFX
            var audio = Toolbox.FindRequiredComponent<AudioManager>();
            audio.TriggerEvent(EVENT_ACTIVATE_LOVE, gameObject);
        }
		else
		{
			StopSmallHeartsEffect();
			StopBigHeartEffect();

			var timeManager = Toolbox.FindRequiredComponent<TimeManager>();
			timeManager.DeactivateSlowmotion();
		}

		// The enemy's die-on-collision flag follows whether this behavior is active.
		enemy.dieOnPlayerCollision = active;
	}

	protected override void Update()
	{
		base.Update();

		// if we switched to another AI behavior, return early
		if (enemy.SwitchStateForPlayer(sight.closestVisiblePlayer) == true)
			return;

		// These are separate ifs, so a state set by one handler is handled in the same frame: with
		// no player visible, Idle becomes Sad and then ReturningToPatrol before Update returns.
		if (state == LoveState.Idle)
		{
			DoIdle();
		}

		if (state == LoveState.Chasing)
		{
			DoChasing();
		}

		if (state == LoveState.Merging)
		{
			DoMerging();
		}

		if (state == LoveState.Sad)
		{
			DoSad();
		}

		if (state == LoveState.ReturningToPatrol)
		{
			DoReturningToPatrol();
		}
	}

	void SetState(LoveState newState)
	{
		if (DEBUG_ENABLED) Debug.LogFormat("[LoveAIBehavior] Switching state from {0} to {1}", this.state, newState);

		state = newState;

		if (state == LoveState.Chasing)
		{
			// Seeds the trail with the chase's starting point, so the return walk ends there.
			DropBreadcrumb();
		}

		// enemy was deactivated,
		// return to normal
		if (state == LoveState.ReturningToPatrol)
		{
			// Starts the return walk at once; with no breadcrumbs it finishes immediately and
			// hands the enemy back to patrol.
			DoReturningToPatrol();
		}
	}

	void DoIdle()
	{
		// if we see a player, start chasing them
		if (sight.closestVisiblePlayer != null)
		{
			float distance = Vector3.Distance(transform.position, sight.closestVisiblePlayer.transform.position);

			// A player already within idleRange leaves the enemy idle instead of chasing.
			if (distance > idleRange)
			{
				SetState(LoveState.Chasing);
			}
		}

		// if we don't see a player, go sad
		else
		{
			SetState(LoveState.Sad);
		}
	}

	void DoChasing()
	{
		// check for our target, if we're not going anywhere, go sad
		if (sight.closestVisiblePlayer == null)
		{
			SetState(LoveState.Sad);
			return;
		}

		// Drop breadcrumbs as we move,
		// so we know where to return
		float crumbDistance = Vector3.Distance(transform.position, lastBreadcrumb);
		// A crumb is pushed only after moving more than 0.5 units from the last one, which limits
		// how dense the trail gets.
		if (crumbDistance > minBreadcrumbDistance)
		{
			lastBreadcrumb = transform.position;
			breadcrumbs.Push(lastBreadcrumb);
		}

		// Stop when we're close to the player
		float distance = Vector3.Distance(transform.position, sight.closestVisiblePlayer.transform.position);
		if (distance < idleRange)
		{
			motor.Stop();

			StartSmallHeartsEffect();
		}
		else
		{
			motor.MoveToPoint(sight.closestVisiblePlayer.transform.position);

			StopSmallHeartsEffect();
		}

		if (distance < slowmotionRange)
		{
			TimeManager timeManager = Toolbox.FindRequiredComponent<TimeManager>();
			timeManager.ActivateSlowmotion();
		}
		else
		{
			TimeManager timeManager = Toolbox.FindRequiredComponent<TimeManager>();
			timeManager.DeactivateSlowmotion();
		}
	}

	void DoMerging()
	{
		// Held still by the player; the touch that kills the enemy ends the merge.
		motor.Stop();
	}

	void DoSad()
	{
		SetState(LoveState.ReturningToPatrol);
	}

	void DoReturningToPatrol()
	{
		// Move to the next breadcrumb, or finish if none are left
		if (breadcrumbs.Count > 0)
		{
			// Peeks rather than pops, so the same crumb is targeted every frame until the motor
			// reports arrival.
			motor.MoveToPoint(breadcrumbs.Peek());
		}
		else
		{
			// No crumbs to follow, so finish the return as if a point had been reached.
			HandleMovedToPoint(transform.position);
		}
	}

	void DropBreadcrumb()
	{
		lastBreadcrumb = transform.position;
		breadcrumbs.Push(lastBreadcrumb);
	}

	void HandleMovedToPoint(Vector3 point)
	{
		if (DEBUG_ENABLED) Debug.LogFormat("[LoveAIBehavior] HandleMovedToPoint({0})", point);

		// if we're returning to patrol, we'll continue returning
		// until we run out of breadcrumbs
		if (state == LoveState.ReturningToPatrol)
		{
			// remove a breadcrumb
			if (breadcrumbs.Count > 0)
			{
				breadcrumbs.Pop();
			}

			// if we're out, go idle
			if (breadcrumbs.Count == 0)
			{
				// Popping the last crumb resets this behavior to Idle and puts the enemy back into
				// Patrol.
				SetState(LoveState.Idle);
				enemy.SetState(Enemy.EnemyState.Patrol);
			}
		}
	}

	void StartBigHeartEffect()
	{
		// spawn effects
		if (bigHeartFemaleGerm == null)
		{
			bigHeartFemaleGerm = BigHeartBubbleEffect.Spawn();
			bigHeartFemaleGerm.Track(gameObject);
		}
		// The player's heart is spawned once; later calls retarget it to the current closest
		// visible player, and with no player visible it is left alone.
		if (bigHeartPlayer == null && sight.closestVisiblePlayer)
		{
			bigHeartPlayer = BigHeartBubbleEffect.Spawn();
			bigHeartPlayer.Track(sight.closestVisiblePlayer.gameObject);
		}
		else if (sight.closestVisiblePlayer)
		{
			bigHeartPlayer.Track(sight.closestVisiblePlayer.gameObject);
		}
	}

	void StopBigHeartEffect()
	{
		// References are not cleared after Die, so StartBigHeartEffect spawns replacements only
		// once they compare equal to null.
		if (bigHeartFemaleGerm)
		{
			bigHeartFemaleGerm.Die();
		}
		if (bigHeartPlayer)
		{
			bigHeartPlayer.Die();
		}
	}

	void StartSmallHeartsEffect()
	{
		if (enemy.smallHeartsEffect == null)
		{
			Debug.LogErrorFormat("<color=red>Missing assigned smallHeartsEffect reference on {0}</color>", enemy);
			return;
		}

		enemy.smallHeartsEffect.StartParticleSystem();

		Player player = sight.closestVisiblePlayer;
		if (player && player.cluster)
		{
			// Cluster children are stopped before the closest player is started, so even if that
			// player is among them it ends up the only one showing hearts.
			player.cluster.children.ForEach((Player p) => { p.smallHeartsEffect.StopParticleSystem(); });
		}
		if (player)
		{
			player.smallHeartsEffect.StartParticleSystem();
		}
	}

	void StopSmallHeartsEffect()
	{
		if (enemy.smallHeartsEffect == null)
		{
			Debug.LogErrorFormat("<color=red>Missing assigned smallHeartsEffect reference on {0}</color>", enemy);
			return;
		}

		enemy.smallHeartsEffect.StopParticleSystem();

		Player player = sight.closestVisiblePlayer;
		if (player && player.cluster)
		{
			player.cluster.children.ForEach((Player p) => { p.smallHeartsEffect.StopParticleSystem(); });
		}
		if (player)
		{
			player.smallHeartsEffect.StopParticleSystem();
		}
	}

	/// <summary>
	/// Subscribed in Awake so the effects stop even if the enemy dies mid-chase.
	/// </summary>
	void HandleDeath(BaseCharacter character)
	{
		StopSmallHeartsEffect();
		StopBigHeartEffect();
	}

	void OnDrawGizmos()
	{
		if (!isActiveAndEnabled)
			return;

		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, idleRange);

		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere(transform.position, slowmotionRange);

		// Draw breadcrumb path back to patrol
		Color crumbColor = Color.magenta;
		Color endColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		// Each crumb's colour moves 0.15 × 0.5 = 7.5% of the way toward transparent grey; a stack
		// enumerates from the top, so the newest crumb is full magenta and older ones fade.
		float lerpAmount = 0.15f * minBreadcrumbDistance;
		int index = 0;
		Vector3 previousCrumb = Vector3.zero;

		foreach (Vector3 crumb in breadcrumbs)
		{
			// set color
			Gizmos.color = crumbColor;
			crumbColor = Color.Lerp(crumbColor, endColor, lerpAmount);

			// draw
			Gizmos.DrawSphere(crumb, 0.05f);

			// draw line between points
			if (index > 0)
			{
				Gizmos.DrawLine(previousCrumb, crumb);
			}

			// setup for next iteration
			previousCrumb = crumb;

			// increment index
			index++;
		}

		// draw line to our player
		if (sight && sight.closestVisiblePlayer != null)
		{
			Gizmos.DrawLine(transform.position, sight.closestVisiblePlayer.transform.position);
		}
    }
}
