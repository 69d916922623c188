using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an indicator at the screen edge toward each blob outside the camera's view, since a blob
/// off screen dies after its deathDelay.
/// </summary>
public class BlobTrackingUI : MonoBehaviour
{
    public Image indicatorTemplate;
    [Tooltip("Distance in pixels kept between an indicator and the screen edge.")]
    public float edgePadding = 30f;

    private List<Player> players = new List<Player>();
    private Dictionary<Player, Image> indicators = new Dictionary<Player, Image>();

    /// <summary>
    /// Takes the live list, so later spawns and deaths are tracked too.
    /// </summary>
    public void SetPlayers(List<Player> players)
    {
        this.players = players;
    }

    public void RemovePlayer(Player player)
    {
        Image indicator;
        if (!ReferenceEquals(player, null) && indicators.TryGetValue(player, out indicator))
        {
            indicators.Remove(player);
            if (indicator)
                Destroy(indicator.gameObject);
        }
    }

    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (!cam)
            return;

        foreach (Player player in players)
        {
            if (!player)
                continue;

            Vector3 viewport = cam.WorldToViewportPoint(player.transform.position);
            bool outside = viewport.x < 0 || viewport.x > 1 || viewport.y < 0 || viewport.y > 1;
            Image indicator = GetIndicator(player);
            indicator.gameObject.SetActive(outside);
            if (outside)
            {
                // Clamped onto the screen, so the indicator sits on the edge nearest the blob.
                float x = Mathf.Clamp(viewport.x * Screen.width, edgePadding, Screen.width - edgePadding);
                float y = Mathf.Clamp(viewport.y * Screen.height, edgePadding, Screen.height - edgePadding);
                indicator.rectTransform.anchoredPosition = new Vector2(x, y);
            }
        }
    }

    private Image GetIndicator(Player player)
    {
        Image indicator;
        if (!indicators.TryGetValue(player, out indicator))
        {
            indicator = Instantiate(indicatorTemplate);
            indicator.transform.SetParent(transform, false);
            indicators.Add(player, indicator);
        }
        return indicator;
    }
}
