/*
 * When a player's non-trigger collider enters, starts the win rotation on that player, or on every
 * player of its cluster if it has one.
 */
using UnityEngine;

public class ForceOutPlayer : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.isTrigger)
		{
			Player hitPlayer = other.gameObject.GetComponent<Player>();
			if (hitPlayer)
			{
				if (hitPlayer.cluster)
				{
					foreach (Player player in hitPlayer.cluster.children)
					{
						player.StartWinRotation();
					}
				}
				else
				{
					hitPlayer.StartWinRotation();
				}
			}
		}
	}
}
