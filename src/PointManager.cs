/*
 * Keeps a running point total and registers itself with Toolbox in Awake; each AddPoints call
 * updates the total, rewrites the on-screen text and fires the icon's scale trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PointManager : MonoBehaviour 
{
    public Text pointsText;
    public Animator pointsIconAnim;

    public int points { get; private set; }

    private void Awake()
    {
        Toolbox.RegisterComponent<PointManager>(this);
    }

    public void AddPoints(int amount)
    {
        points += amount;
        pointsText.text = points.ToString();
        pointsIconAnim.SetTrigger("SCALE");
    }
}
