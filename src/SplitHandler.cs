/*
 * Fades out and removes a hint arrow once the Player that entered this trigger is no longer in a
 * cluster. Update waits while player.cluster is set. After it becomes null, fading starts and
 * alpha falls by a per-frame step until TimeFadeOut runs out, and then this object is destroyed.
 */
using UnityEngine;

public class SplitHandler : MonoBehaviour
{
    [Range(0, 5)]
    public float TimeFadeOut;
    public GameObject arrow;


    private Player player;

    private bool isFadeOut;
    private SpriteRenderer spriteRenderer;
    private float initialColorA;
    private float initialTime;

    void Start()
    {
        spriteRenderer = arrow.GetComponent<SpriteRenderer>();
        initialColorA = spriteRenderer.color.a;
        initialTime = TimeFadeOut;
    }

    void Update()
    {
        // player stays null until a Player enters, so nothing fades before that.
        if (player)
        {
         if (player.cluster)
         {
                print(player.cluster.children);
                return;
         }else{
                // isFadeOut stays true once set, but a player back in a cluster returns early and
                // pauses the fade.
                isFadeOut = true;
            }
        }

        if (isFadeOut)
        {
            this.FadeOut();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var player = other.gameObject.GetComponent<Player>();

        if (player)
        {
            this.player = player;
        }
    }

    
    private void FadeOut()
    {
        // Removes initialColorA * deltaTime / initialTime each frame, the same step throughout.
        var fadeOutValue = initialTime / Time.deltaTime;
        // For example, initialColorA 1, initialTime 2 and deltaTime 0.02 give 2 / 0.02 = 100, so
        // each frame removes 0.01.
        fadeOutValue = initialColorA / fadeOutValue;

        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, spriteRenderer.color.a - fadeOutValue);
        TimeFadeOut -= Time.deltaTime;

        if (TimeFadeOut < 0)
        {
            Destroy(gameObject);
        }
    }
}
