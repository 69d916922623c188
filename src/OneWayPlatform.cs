/*
 * Lets players pass up through a platform and land on it from above. A self-restarting coroutine
 * runs every 0.1 to 1 seconds and asks AdvancedCamera for the players. It turns off collision
 * between this box and each player's circle colliders while the player is below the platform
 * position plus targetHeight, and turns it back on otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OneWayPlatform : MonoBehaviour {

	private BoxCollider2D collider2D; 
	[Range(0, 5)]
	public float targetHeight;

	private AdvancedCamera cam;
	private List<Player>players = new List<Player>();

	void Start ()
	{
		collider2D = GetComponent<BoxCollider2D>();

		StartCoroutine(CheckShouldCollide());

		cam = Toolbox.FindRequiredComponent<AdvancedCamera>();
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.cyan;

		// The gizmo marks the height threshold that CheckShouldCollide compares against.
		var p = new Vector3(transform.position.x, transform.position.y+ targetHeight, transform.position.z - 1);

		Gizmos.DrawWireSphere(p, 0.04f);
	}

	IEnumerator CheckShouldCollide ()
	{
		// The random wait keeps separate platforms from running their checks in step.
		yield return new WaitForSeconds(Random.Range(0.1f, 1f));
    
		players = cam.GetPlayers();

        
        if (players.Count > 0)
        {

            for (int i = 0; i < players.Count; i++)
            {

                if (players[i] != null)
                {

                    var colliders = players[i].GetComponents<CircleCollider2D>();


                    if (players[i].transform.position.y < transform.position.y + targetHeight)
                    {
                        // Only the first two CircleCollider2D components are toggled, so each
                        // player needs at least two.
                        for (int j = 0; j < 2; j++)
                        {
                            Physics2D.IgnoreCollision(collider2D, colliders[j], true);

                        }
                    }
                    else
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            Physics2D.IgnoreCollision(collider2D, colliders[j], false);
                        }
                    }
                }

            }
        }

		// Starts a fresh coroutine instead of looping, so the check repeats while this object
		// stays active.
		StartCoroutine(CheckShouldCollide());
	}

}
