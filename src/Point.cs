/*
 * A collectible. The first non-trigger Player contact adds amount points to PointManager, spawns
 * coin particles, plays the pickup sound, and plays the coin and star animations. Both animated
 * objects are unparented, so they outlive this object and are removed one second later.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
    private PointManager pointsManager;
    public Animation anim;
    public Animation starAnim;

    public int amount = 1;
    // Destroy waits for the end of the frame, so a second contact in the same step must not count.
    private bool collected;

    private const string EVENT_PICKUP = "Play_CollectShellPoints";

    void Start ()
    {
        pointsManager = Toolbox.FindRequiredComponent<PointManager>();
        // The star sprite stays hidden until pickup.
        var child = starAnim.gameObject.GetComponent<SpriteRenderer>();
        child.enabled = false;
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        var player = col.GetComponent<Player>();

        if (player != null && !col.isTrigger && !collected)
        {
            collected = true;
            pointsManager.AddPoints(amount);
            CoinsParticleSystem.Spawn(transform.position, transform.rotation);           
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_PICKUP, gameObject);
            anim.Play("Coin_Collected");
            // Unparenting before Destroy(gameObject) keeps the animation alive after this object
            // is removed.
            anim.gameObject.transform.parent = null;

            var child = starAnim.gameObject.GetComponent<SpriteRenderer>();
            child.enabled = true;            
            starAnim.Play();
            starAnim.gameObject.transform.parent = null;

            Destroy(anim.gameObject, 1);
            Destroy(starAnim.gameObject, 1);
            Destroy(gameObject);
        }
    }
}
