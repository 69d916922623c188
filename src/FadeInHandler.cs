/*
 * Fades in an optional canvas, through its CanvasGroup, and a list of sprites when a Player leaves
 * this trigger. Start sets every target to alpha 0 and records the duration. Once triggered, each
 * Update gives all targets the same alpha, rising from 0 towards 1 as TimeFadeIn counts down,
 * until it drops below zero.
 */
using UnityEngine;

public class FadeInHandler : MonoBehaviour
{
    [Range(0, 5)]
    public float TimeFadeIn;
    public GameObject[] spriteRenderes;
    public Canvas canvas;

    private CanvasGroup canvasGroup;
    private SpriteRenderer[] spriteRenderesObj;
    private bool isFadeIn;
    private float initialTime;

    void Start()
    {
        initialTime = TimeFadeIn;

        if (canvas)
        {
            // The canvas must carry a CanvasGroup, because that alpha is what the fade writes.
            canvasGroup = canvas.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
        }

        if (spriteRenderes != null)
        {
            spriteRenderesObj = new SpriteRenderer[spriteRenderes.Length];

            for (int i = 0; i < spriteRenderes.Length; i++)
            {
                // Each listed object must have a SpriteRenderer, and the lookup is cached so
                // FadeIn does not repeat it every frame.
                spriteRenderesObj[i] = spriteRenderes[i].GetComponent<SpriteRenderer>();
                spriteRenderesObj[i].color = new Color(spriteRenderesObj[i].color.r, spriteRenderesObj[i].color.g, spriteRenderesObj[i].color.b, 0);
            }
        }
    }

    void Update()
    {
        if (isFadeIn)
        {
            this.FadeIn();
        }
    }

    /// <summary>
    /// Fading starts when the player leaves the trigger, not when it enters.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        var player = other.gameObject.GetComponent<Player>();

        if (player)
        {
            isFadeIn = true;
        }
    }

    private void FadeIn()
    {
        // With a duration of 4 seconds and 1 second elapsed, TimeFadeIn is 3 and alpha is (4 - 3)
        // / 4 = 0.25.
        var alpha = (initialTime - TimeFadeIn) / initialTime;

        if (canvas)
        {
            canvasGroup.alpha = alpha;
        }

        if (spriteRenderes != null)
        {
            for (int i = 0; i < spriteRenderesObj.Length; i++)
            {
                spriteRenderesObj[i].color = new Color(spriteRenderesObj[i].color.r, spriteRenderesObj[i].color.g, spriteRenderesObj[i].color.b, alpha);
            }
        }

        TimeFadeIn -= Time.deltaTime;

        if (TimeFadeIn < 0)
        {
            isFadeIn = false;
        }
    }
}
