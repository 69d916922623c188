/*
 * While the parent rigidbody moves faster than velocityLimit, this tilts the sprite toward its
 * direction of travel, sampling its position on each physics step, and tells the parent Player
 * when it is descending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerJumpRotation : MonoBehaviour {

    private Vector2 previousPosition;
    private Vector2 currentPosition;
    private Rigidbody2D rb;

    private Player playerScript;
    public float velocityLimit = 0.1f;

	private void Start () {
        rb = GetComponentInParent<Rigidbody2D>();
        playerScript = GetComponentInParent<Player>();

    }

	private void FixedUpdate () {
        // Below the speed limit the sprite is set upright and the sample follows the resting
        // position, so the first sample after it starts moving compares against where it rested.
        if(rb.velocity.magnitude > velocityLimit) {

            previousPosition = currentPosition;
            currentPosition = new Vector2(transform.position.x, transform.position.y);

            // Atan2 gives the heading in degrees, with 0 along +x, so subtracting 90 when rotating
            // makes straight-up travel show no tilt.
            var angle = CalculateAngleBetweenPreviousAndCurrentPosition();

            // A lower y than on the last step means the sprite is moving down, so the Player is
            // set to falling on each such step.
            if(previousPosition.y > currentPosition.y) {
                playerScript.SetFallingState();
            }

            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90f));
        } else {

            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            currentPosition = new Vector2(transform.position.x, transform.position.y);

        }

	}

    private float CalculateAngleBetweenPreviousAndCurrentPosition() {

        Vector2 direction = currentPosition - previousPosition;

        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        return angle;

    }

    IEnumerator waitForNextSample() {

        yield return new WaitForSeconds(0.2f);

    }
}
