using UnityEngine;

public class ForceOutPlayer : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.isTrigger)
		{
			Player component = other.gameObject.GetComponent<Player>();
			if (component)
			{
				// Inside a cluster every member rotates, not only the one that touched.
				if (component.cluster)
				{
					foreach (Player player in component.cluster.children)
					{
						player.StartWinRotation();
					}
				}
				else
				{
					component.StartWinRotation();
				}
			}
		}
	}
}
