using UnityEngine;
using System.Collections.Generic;

public class CameraWayPoint : MonoBehaviour
{
    [Tooltip("Time that the Camera takes to arrive to this point. Value is in seconds.")]
    public float time;
    /// <summary>
    /// NoMusic means this waypoint requests no music change.
    /// </summary>
    public MusicManager.MusicState musicState;
    /// <summary>
    /// These events are triggered in list order when the camera reaches this waypoint.
    /// </summary>
    public List<string> wwiseEvents = new List<string>();

    public Vector3 position {
        get { return transform.position; }
        set { transform.position = value; }
    }
}
