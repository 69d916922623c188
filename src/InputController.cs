using UnityEngine;

/// <summary>
/// Turns a swipe of the mouse or a touch into Player.Jump: the press picks the blob nearest to it on
/// screen, and the release gives the direction and, over a full swipe's length, the strength.
/// </summary>
public class InputController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("How far from a blob on screen, in pixels, a press still picks it.")]
    private float pickRadius = 80f;
    [SerializeField]
    [Tooltip("The swipe length in pixels that gives a jump of full strength.")]
    private float fullSwipeLength = 300f;

    private Player swipedPlayer;
    private Vector2 pressPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
            swipedPlayer = FindPlayerAt(pressPosition);
        }

        if (Input.GetMouseButtonUp(0) && swipedPlayer)
        {
            Vector2 swipe = (Vector2)Input.mousePosition - pressPosition;
            // The player clamps the strength, so a swipe longer than a full one jumps no harder.
            swipedPlayer.Jump(swipe, swipe.magnitude / fullSwipeLength);
            swipedPlayer = null;
        }
    }

    private Player FindPlayerAt(Vector2 screenPosition)
    {
        Player nearest = null;
        float nearestDistance = pickRadius;
        Camera cam = Camera.main;
        foreach (Player player in Toolbox.FindRequiredComponent<PlayerManager>().GetPlayers())
        {
            if (!player)
                continue;
            float distance = Vector2.Distance(cam.WorldToScreenPoint(player.transform.position), screenPosition);
            if (distance <= nearestDistance)
            {
                nearest = player;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
