using System.Collections;
using UnityEngine;

/// <summary>
/// Scripted flee: steps back in z, drops in y, hides, then climbs back and hands control to the
/// Aggressive state.
/// </summary>
public class FleeAIBehavior : BaseAIBehavior
{
	public enum FleeState
	{
		NotFleeing,
		Fleeing,
		Hiding,
		Returning
	}

	private const string EVENT_ACTIVATE_FLEE = "Play_AggroFleeMode";

	private readonly bool DEBUG_ENABLED = false;

	FleeState state;

	[SerializeField]
	float minHidingTime = 2.0f;
	float currentHidingTime = 0.0f;

	Vector3 originalPosition = Vector3.zero;

	protected override void Update()
	{
		base.Update();

		if (state == FleeState.Hiding)
		{
			DoHiding();
		}
	}

	public override void ActivateBehavior(bool active)
	{
		base.ActivateBehavior(active);

		// Only starts from NotFleeing, so reactivating mid-flee does not restart the coroutine or
		// overwrite the cached original position.
		if (active == true && state == FleeState.NotFleeing)
		{
			BeginFleeing();

            // play fleeing SFX
            var audio = Toolbox.FindRequiredComponent<AudioManager>();
            audio.TriggerEvent(EVENT_ACTIVATE_FLEE, gameObject);
		}
	}

	void DoHiding()
	{
		currentHidingTime += Time.deltaTime;

		// Wait a while before thinking about walking back to the start
		if (currentHidingTime > minHidingTime)
		{
			// If we're hiding, and we don't see a player, return to our original position
			if (sight.closestVisiblePlayer == null)
			{
				BeginReturning();
			}

			// If we're hiding, and we see a player but they're the right size again, return to our original exposed position
			else if (enemy.IsPlayerSizeJustRight(sight.closestVisiblePlayer) == true)
			{
				BeginReturning();
			}
		}
	}

	void BeginFleeing()
	{
		if (DEBUG_ENABLED) Debug.LogFormat("[FleeAIBehavior] BeginFleeing()");

		state = FleeState.Fleeing;

		// Stop motor behavior
		motor.Stop();

		// Disable all colliders
		var colliders = this.GetComponentsInChildren<Collider2D>();
		// Trigger colliders stay on so sensing such as Sight keeps working; only solid colliders
		// are turned off while fleeing.
		foreach (Collider2D collider in colliders)
		{
			if (collider.isTrigger == true) continue;
			collider.enabled = false;
		}

		// Cache our original position
		originalPosition = transform.position;

		// Start our scripted movement coroutine
		StartCoroutine(FleeCoroutine());
	}

	IEnumerator FleeCoroutine()
	{
		if (DEBUG_ENABLED) Debug.LogFormat("[FleeAIBehavior] FleeCoroutine()");

		float duration = 0.0f;
		// Both limits count from the same timer: about 0.25 s of z movement, then about 0.2 s more
		// of y movement until 0.45 s in total.
		float zTime = 0.25f;
		float yTime = 0.45f;

		while (duration < zTime)
		{
			// Steps are per frame, not scaled by deltaTime, so the distance covered depends on
			// frame rate.
			transform.position += new Vector3(0.0f, 0.0f, 0.15f);

			duration += Time.deltaTime;
			yield return null;
		}

		while (duration < yTime)
		{
			transform.position += new Vector3(0.0f, -0.15f, 0.0f);

			duration += Time.deltaTime;
			yield return null;
		}

		BeginHiding();
	}

	void BeginHiding()
	{
		state = FleeState.Hiding;

		currentHidingTime = 0.0f;
	}

	void BeginReturning()
	{
		state = FleeState.Returning;

		StartCoroutine(ReturnCoroutine());
	}

	IEnumerator ReturnCoroutine()
	{
		if (DEBUG_ENABLED) Debug.LogFormat("[FleeAIBehavior] ReturnCoroutine()");

		// Climbs in 0.05 steps and can overshoot the cached y by up to one step; there is no snap
		// back to the exact position.
		while (transform.position.y < originalPosition.y)
		{
			transform.position += new Vector3(0.0f, 0.05f, 0.0f);
			yield return null;
		}

		while (transform.position.z > originalPosition.z)
		{
			transform.position += new Vector3(0.0f, 0.0f, -0.05f);
			yield return null;
		}

		EndReturned();
	}

	void EndReturned()
	{
		// Colliders come back only here, so they stay off for the whole flee, hide and return
		// sequence.
		state = FleeState.NotFleeing;

		// Enable all colliders
		var colliders = this.GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders)
		{
			if (collider.isTrigger == true) continue;
			collider.enabled = true;
		}

		// Return to normal gameplay
		motor.Stop();
		enemy.SetState(Enemy.EnemyState.Aggressive);
	}
}
