using UnityEngine;

public class ScaredAIBehavior : BaseAIBehavior
{
	[SerializeField]
	float fleeRange = 2.5f;

	protected override void Update()
	{
		base.Update();

		// if we switched to another AI behavior, return early
		if (enemy.SwitchStateForPlayer(sight.closestVisiblePlayer) == true)
			return;

		// Runs every frame and can switch the enemy to Fleeing or Patrol itself.
		DoScared();
	}

	public override void ActivateBehavior(bool active)
	{
		base.ActivateBehavior(active);

		if (active == true)
		{
			motor.Stop();
		}
	}

	void DoScared()
	{
		// keeps track of players near us
		if (sight.closestVisiblePlayer != null)
		{
			// Distance is measured in 2D and ignores z, unlike the 3D distance used by the love
			// behaviour.
			float distance = Vector2.Distance(transform.position, sight.closestVisiblePlayer.transform.position);

			// if player is within our flee range, start fleeing
			if (distance < fleeRange)
			{
				enemy.SetState(Enemy.EnemyState.Fleeing);
			}
		}

		// if we don't have a player, reset to patrol
		else
		{
			enemy.SetState(Enemy.EnemyState.Patrol);
		}
	}

	void OnDrawGizmos()
	{
		if (!isActiveAndEnabled)
			return;

		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, fleeRange);

		// draw line to our player
		if (sight && sight.closestVisiblePlayer != null)
		{
			Gizmos.DrawLine(transform.position, sight.closestVisiblePlayer.transform.position);
		}
    }
}
