/*
 * Moves objectToMove through the waypoints in order, spending each waypoint's time on the leg
 * toward it. On arrival it requests that waypoint's music state and fires its audio events. After
 * the last waypoint it clears the first-time-playing flag, saves progress and loads game scene 0.
 * Start reads waypoints[0], so the array must be non-empty.
 */
using UnityEngine;

public class CameraWayPoints : MonoBehaviour
{
    [SerializeField]
    public CameraWayPoint[] waypoints;
    [Tooltip("If there is no one, then the game object will be the object to move.")]
    public GameObject objectToMove;

    protected int index;
    protected float remainingTime;
    protected Vector3 initialPosition;

    protected void awake()
    {
        // Default object to move is this game object
        if (objectToMove == null)
            objectToMove = gameObject;
    }

    protected void Start()
    {
        // The lowercase awake is not a Unity message, so Start calls it explicitly to default
        // objectToMove to this object.
        awake();
        index = 0;
        remainingTime = waypoints[index].time;
        initialPosition = objectToMove.transform.position;
    }

    protected virtual void Update()
    {
        interpolate();
    }

    void interpolate()
    {
        if(index < waypoints.Length)
        {
            remainingTime -= Time.deltaTime;
            // The lerp factor is deltaTime over the time left: with 0.5 s left and a 0.02 s step
            // it closes 4% of the gap, and the factor grows as the deadline nears so arrival lands
            // near zero.
            objectToMove.transform.position = Vector3.Lerp(objectToMove.transform.position, waypoints[index].position, Time.deltaTime / remainingTime);

            // A leg ends when its countdown passes zero, not when the object reaches the point.
            if (remainingTime < 0)
            {
                OnMovedToCameraWaypoint(waypoints[index]);
                index++;
                if (index < waypoints.Length)
                {
                    remainingTime = waypoints[index].time;
                }
                else
                {
                    // This runs once, because index then equals the length and interpolate does
                    // nothing further.
                    OnMovedToLastCameraWaypoint();
                }
            }
        }


    }

    void OnMovedToCameraWaypoint(CameraWayPoint waypoint)
    {
        Debug.LogFormat("[CameraWayPoints] OnMovedToCameraWaypoint({0})", waypoint);

        if (waypoint.musicState != MusicManager.MusicState.NoMusic)
        {
            Toolbox.FindRequiredComponent<MusicManager>().Request(waypoint.musicState);
        }
        foreach (var wwiseEvent in waypoint.wwiseEvents)
        {
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(wwiseEvent);
        }
    }

    void OnMovedToLastCameraWaypoint()
    {
        // Update Game Progress
        var dataManager = Toolbox.FindRequiredComponent<DataManager>();

        dataManager.gameProgress.firstTimePlaying = false;
        dataManager.SaveGameProgress();

        // Launch LoadingScene
        var gameController = Toolbox.FindRequiredComponent<GameController>();

        gameController.LoadGameScene(0);
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < waypoints.Length; i++)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(waypoints[i].position, 0.1f);
            // The last segment is drawn back to the first waypoint, showing the path as a closed
            // loop.
            if (i == waypoints.Length - 1)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(waypoints[0].position, waypoints[i].position);
            }
            else
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);
            }
        }
    }
}
