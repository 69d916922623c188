/*
 * Keeps every target in frame. Awake collects each Player present at that moment, and AddTarget or
 * RemoveTarget change the set later; the HashSet ignores duplicates. Each physics step eases the
 * rig toward the mean target position, then eases the child camera back by the farthest target's
 * distance from that mean plus padding, clamped to [15, 30].
 */
using UnityEngine;
using System.Collections.Generic;


public class GroupFollowCamera : MonoBehaviour
{
    private void Awake()
    {
        followCamera = GetComponentInChildren<Camera>();
        if (!followCamera)
        {
            Debug.LogErrorFormat("Missing required Camera component in {0} or its children.",
                gameObject);
        }

        // Setup Initial Camera Params

        cameraMinDistance = 15f;
        // The zoom limits are set here in code, not through the inspector.
        cameraMaxDistance = 30f;

        // Find all Players and target them

        foreach (var target in FindObjectsOfType<Player>())
        {
            // Only players that already exist are found; players spawned later need AddTarget.
            targets.Add(target.gameObject);
        }
    }     

    private void FixedUpdate()
    {
        if (targets.Count == 0)
        {
            return;
        }

        // Find Average Target Position
        var averageTargetPosition = GetAverageTargetPosition();

        // Reposition Camera
        transform.position = Vector3.Lerp(transform.position, averageTargetPosition, moveSpeed * Time.deltaTime);

        // Find Max Target Distance from Camera
        var maxTargetDistance = 0f;
        // A destroyed target still in the set is skipped, as in the average.
        foreach (var target in targets)
        {
            if (target == null)
            {
                continue;
            }
            // Distance is measured from the new mean, not from the rig's eased position.
            var distance = Vector3.Distance(target.transform.position, averageTargetPosition);
            if (distance > maxTargetDistance)
            {
                maxTargetDistance = distance;
            }
        }

        // Rezoom Camera
        var newCameraPos = followCamera.transform.localPosition;
        // A farthest distance of 8 plus padding 10 gives 18, inside [15, 30], so z eases to −18; a
        // distance of 25 gives 35 and clamps to −30.
        newCameraPos.z = -Mathf.Clamp(maxTargetDistance + zoomPadding, cameraMinDistance, cameraMaxDistance);
        followCamera.transform.localPosition = Vector3.Lerp(followCamera.transform.localPosition, newCameraPos, zoomSpeed * Time.deltaTime);
    }

    private Vector3 GetAverageTargetPosition()
    {
        var averageTargetPosition = new Vector3(0f, 0f, 0f);

        if (targets.Count > 0)
        {
            int counter = 0;
            foreach (var target in targets)
            {
                if (target == null)
                {
                    continue;
                }
                averageTargetPosition += target.transform.position;
                counter++;
            }
            // If every entry has been destroyed, counter stays 0 and the mean stays at the world
            // origin instead of dividing by zero.
            if (counter > 0)
            {
                averageTargetPosition /= counter;
            }
        }

        return averageTargetPosition;
    }

    public void AddTarget(GameObject target)
    {
        targets.Add(target);
    }

    public void RemoveTarget(GameObject target)
    {
        // Removing a target that is not in the set leaves it unchanged.
        targets.Remove(target);
    }

    private Camera followCamera;
    private HashSet<GameObject> targets = new HashSet<GameObject>();
    private float cameraMinDistance;
    private float cameraMaxDistance;
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private float zoomSpeed = 3f;
    [SerializeField] private float zoomPadding = 10f;

}
