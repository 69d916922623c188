/*
 * Fades out an optional canvas and a list of sprites once a Player leaves this trigger, then
 * destroys its own GameObject. Start records the fade duration and each target's starting alpha in
 * a FadeOut helper. While fading, each Update subtracts that helper's per-frame step from the
 * target's current alpha. When TimeFadeOut counts below zero, the handler object is destroyed.
 */
using UnityEngine;

public class FadeOutHandler : MonoBehaviour
{
    [Range(0, 5)]
    public float TimeFadeOut;
    public GameObject[] spriteRenderes;
    public Canvas canvas;

    private CanvasGroup canvasGroup;
    private SpriteRenderer[] spriteRenderesObj;
    private bool isFadeOut;
    private FadeOut fadeOutCanvas;
    private FadeOut[] fadeOutSprite;
    private float initialTime;

    void Start()
    {
        initialTime = TimeFadeOut;
        if (canvas)
        {
            canvasGroup = canvas.GetComponent<CanvasGroup>();
            // The CanvasGroup's alpha at Start becomes the starting value, so the canvas must have
            // a CanvasGroup.
            fadeOutCanvas = new FadeOut(canvasGroup.alpha);
        }

        if (spriteRenderes != null)
        {
            fadeOutSprite = new FadeOut[spriteRenderes.Length];
            spriteRenderesObj = new SpriteRenderer[spriteRenderes.Length];

            for (int i = 0; i < spriteRenderes.Length; i++)
            {
                spriteRenderesObj[i] = spriteRenderes[i].GetComponent<SpriteRenderer>();
                // Each sprite keeps its own start alpha, so a sprite at 0.5 loses half as much per
                // frame as one at 1.
                fadeOutSprite[i] = new FadeOut(spriteRenderesObj[i].color.a);
            }
        }
    }

    void Update()
    {
        if (isFadeOut)
        {
            this.FadeOut();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        var player = other.gameObject.GetComponent<Player>();

        if (player)
        {
            isFadeOut = true;
        }
    }

    private void FadeOut()
    {
        // fadeOutCanvas exists only when a canvas was assigned, so this check skips the canvas
        // otherwise.
        if (fadeOutCanvas != null)
        {
            // The rate is taken over the whole fade time, so each frame removes the same step.
            canvasGroup.alpha -= fadeOutCanvas.getRate(initialTime, Time.deltaTime);
        }

        if (fadeOutSprite != null)
        {
            for (int i = 0; i < fadeOutSprite.Length; i++)
            {
                var fadeOutValue = fadeOutSprite[i].getRate(initialTime, Time.deltaTime);
                spriteRenderesObj[i].color = new Color(spriteRenderesObj[i].color.r, spriteRenderesObj[i].color.g, spriteRenderesObj[i].color.b, spriteRenderesObj[i].color.a - fadeOutValue);
            }
        }

        // For example, 1 second from alpha 0.5 at 50 frames per second removes 0.01 per frame, and
        // TimeFadeOut drops below zero after about 50 frames.
        TimeFadeOut -= Time.deltaTime;

        if (TimeFadeOut < 0)
        {
            // Destroys this handler's object, and the faded targets go with it only if they are
            // its children.
            Destroy(gameObject);
        }
    }
}
