/*
 * Places the object at its start plus offsetStrength percent of the main camera's displacement
 * from that start, keeping the original z. At 0 it stays put, and at 100 it tracks the camera.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    private void Start()
    {
        originPoint = transform.position;
        target = Camera.main.transform;
    }

    private void FixedUpdate()
    {
        newPosition = originPoint + ((target.position-originPoint) * (offsetStrength/100));
        newPosition.z = originPoint.z;
        transform.position = newPosition;
    }

    private Transform target;
    [Range(0f, 100f)] public float offsetStrength;
    private Vector3 originPoint;
    private Vector3 newPosition;
}
