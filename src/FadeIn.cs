/*
 * Fades an arrow sprite in once a Player enters the trigger. Start makes it transparent and
 * records the duration, and each Update while fading raises alpha from 0 towards 1 as TimeFadeIn
 * counts down below zero.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour
{
    [Range(0, 10)]
    public float TimeFadeIn;
    public GameObject arrow;

    private bool isFadeIn;
    private SpriteRenderer spriteRenderer;
    private float initialTime;

    void Start()
    {
        spriteRenderer = arrow.GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
        initialTime = TimeFadeIn;
    }

    void Update()
    {
        if (isFadeIn)
        {
            ShowFadeIn();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var player = other.gameObject.GetComponent<Player>();

        if (player)
        {
            isFadeIn = true;
        }
    }

    private void ShowFadeIn()
    {
        // Elapsed fraction of the fade, for example TimeFadeIn 2 with 1 second left gives (2 - 1)
        // / 2 = 0.5.
        var alpha = (initialTime - TimeFadeIn) / initialTime;
        print(alpha);

        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
        TimeFadeIn -= Time.deltaTime;

        if (TimeFadeIn < 0)
        {
            isFadeIn = false;
        }
    }
}
