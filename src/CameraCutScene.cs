/*
 * Runs the inherited waypoint flight, then after the last waypoint eases the object back to its
 * starting position over timeToGoBack seconds; it stops updating once that countdown reaches zero.
 */
using UnityEngine;

public class CameraCutScene : CameraWayPoints
{

    [Tooltip("Time that the Camera takes to arrive to the initial position from the last wayp. Value is in seconds.")]
    public float timeToGoBack = 9f;

    protected override void Update()
    {
        if (timeToGoBack > 0)
        {
            base.Update();

            if (index >= waypoints.Length)
            {
                timeToGoBack -= Time.deltaTime;
                objectToMove.transform.position = Vector3.Lerp(objectToMove.transform.position, initialPosition, Time.deltaTime / timeToGoBack);
            }
        }
        
    }

}
