/*
 * For each entering Player, a player without a cluster gets the solid collider disabled and the
 * trigger given to an effector, while a clustered player gets the solid collider back.
 */
using UnityEngine;

public class SingleGermPassage : MonoBehaviour 
{
	private Collider2D trigger;
	private Collider2D collider;

	void OnTriggerEnter2D(Collider2D col)
	{
		var player = col.GetComponent<Player>();
		if(player)
		{
			if(!player.cluster)
			{
				collider.enabled = false;
				trigger.usedByEffector = true;
			}else{

				collider.enabled = true;
				trigger.usedByEffector = false;
			}
		}
	}

	void Start () 
	{
		// Keeps the last trigger and the last non-trigger collider found.
		var cols = GetComponents<Collider2D>();

		for(int i =0; i < cols.Length; i++)
		{
			if(cols[i].isTrigger)
			{
				trigger = cols[i];
			}else{

				collider = cols[i];
			}
		}
	}
}
