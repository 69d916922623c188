/*
 * Kills any non-trigger Player collider that enters. If the player belongs to a cluster, the
 * cluster's split force is scaled by its child count and the cluster is split. The force is then
 * restored before Die.
 */
using UnityEngine;

public class Hazard : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.isTrigger)
		{
			var player = col.GetComponent<Player>();
			
			if (player != null)
			{
                if(player.cluster != null)
                {
                    //* ADJUST CLUSTER SPLIT FORCE *//
                    var originalForce = player.cluster.splitForce;
                    // Child counts above 7 halve the force, 3 to 5 double it, and all others (0 to
                    // 2, 6 and 7) triple it.
                    if(player.cluster.children.Count > 7)
                    player.cluster.splitForce = 0.5f * player.cluster.splitForce;
                    else if(player.cluster.children.Count<=5 && player.cluster.children.Count>= 3)
                    player.cluster.splitForce  = 2 * player.cluster.splitForce;
                    else
                    player.cluster.splitForce = 3 * player.cluster.splitForce;

                    player.cluster.Split();

                    // Checked again after Split, so the force is restored only if the cluster
                    // object still exists.
                    if(player.cluster)
                    {
                       player.cluster.splitForce = originalForce;  
                    }
                }           
				player.Die();           
			}
		}
	}

}
