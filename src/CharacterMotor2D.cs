/*
 * Drives a Rigidbody2D in two states. MoveToPoint switches to MovingToPoint, and FixedUpdate then
 * sets velocity toward the point at moveSpeed until it is within 0.1 units in the XY plane. At
 * that point Stop zeroes the velocity and onMovedToPoint fires. Jump works independently: it plays
 * an audio event, makes the body non-kinematic and applies an impulse. The rb field must be
 * assigned, since nothing here looks it up.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class CharacterMotor2D : MonoBehaviour
{
    public enum CharacterMotor2DState { Stopped, MovingToPoint }
    private CharacterMotor2DState state;

    private const string JUMP_EVENT = "Play_Jumping";

    public System.Action<Vector3> onMovedToPoint;
    [Range(0.1f, 8f)]
    public float moveSpeed = 1f;

    /// <summary>
    /// The Rigidbody2D used for physics calculations by this CharacterMotor2D.
    /// </summary>
    public Rigidbody2D rb;

    private Vector3 moveToPoint = Vector3.zero;
    private float moveToPointStoppingDistance = 0.1f;
    private float moveToPointDistance;

    private void Awake()
    {
        state = CharacterMotor2DState.Stopped;
    }

    private void FixedUpdate()
    {
        switch (state)
        {
            case CharacterMotor2DState.MovingToPoint:
                DoMoveToPoint();
                break;
        }
    }

    public void Jump(Vector2 direction, float force)
    {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(JUMP_EVENT, gameObject);

        rb.isKinematic = false;
        // The direction is normalized, so force alone sets the impulse size.
        rb.AddForce(direction.normalized * force, ForceMode2D.Impulse);
    }

    public void Stop()
    {
        state = CharacterMotor2DState.Stopped;
        rb.velocity = Vector3.zero;
    }

    public void MoveToPoint(Vector3 point)
    {
        state = CharacterMotor2DState.MovingToPoint;
        moveToPoint = point;
    }

    private void DoMoveToPoint()
    {
        // Vector2.Distance drops z, so only XY separation decides arrival.
        moveToPointDistance = Vector2.Distance(transform.position, moveToPoint);
        if (moveToPointDistance < moveToPointStoppingDistance)
        {
            // Stop runs before the callback, so a handler that calls MoveToPoint again is not
            // overwritten.
            Stop();
            if (onMovedToPoint != null)
                onMovedToPoint(moveToPoint);
        }
        else
        {
            var newDir = (moveToPoint - transform.position);
            rb.velocity = newDir.normalized * moveSpeed;
        }
    }

    public CharacterMotor2DState GetState()
    {
        return state;
    }
}
