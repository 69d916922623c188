/*
 * Uses the inherited waypoint flight unchanged, with no members of its own.
 */
using UnityEngine;

public class CameraStartUp : CameraWayPoints
{

}
