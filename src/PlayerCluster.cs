using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Primary object that makes up the player. There is 1 cluster, and various players (seperate objects)
/// are linked to it via spring joints.
/// </summary>
[RequireComponent(typeof(CharacterMotor2D), typeof(Rigidbody2D))]
public class PlayerCluster : MonoBehaviour {
    private readonly bool DEBUG_ENABLED = false;

    private const string EVENT_MERGING = "Play_Merging";
    private const string EVENT_SPLIT = "Play_SplitSFX";

    // Whether the cluster is currently handling a collision with something sticky
    public bool handlingStickyObjectCollision { get; private set; }

	// The rigidbody automatically added to this object. NOTE: The Player objects have their own rigidbody too,
    // they're not the same!
    public Rigidbody2D rb { get; set; }
    // All the Player's that are currently attached to this cluster
    public List<Player> children { get; private set; }
    // Number of children in the cluster
    public int size { get { return children.Count; } }
    // Reference to the cached motor script
    private CharacterMotor2D motor;
    // Represents the amount of force to be applied relative to number of children.
    // This should be the same for all children in the cluster
    public float force;
    private float stickyCooldown = 0.25f;
    // Determines if the cluster is sticking to a sticky object
    private bool isSticking = false;

    // The amount of force to be applied when splitting
    public float splitForce = 10f;
    // The amount of upwards force to be applied when splitting
    public float upwardSplitForce = 1f;
    // The minimum amount of players required for a long jump
    [Range(2f, 10f), Tooltip("The amount of blobs needed to be able to long jump.")]
    public int longJumpBlobCount = 5;
    // The multiplier used for determining the jump distance of a long jump
    [Range(1f, 4f), Tooltip("The multiplier used for long jumping. Larger values mean longer jump when long jumping.")]
    public float longJumpMultiplier = 2f;

    // The maximum amount of times this cluster can jump
    public int maxJumps { get; private set; }
    // Current amount of jumps that this cluster has performed
    public int currentJumps { get; private set; }
    // The cooldown before start slowing down dropping players.
    public float currentStickyCooldown { get; private set; }

    // The maximum amount of sideways jumps allowed
    [Tooltip("Number of jumps sideways, 10 means infinite")]
    [Range(0, 10)] public int maxSidewaysJumps = 2;
    // The current amount of sideways jumps performed
    private int curSidewaysJumps = 0;
    [Tooltip("Sideways swipe intensity")]
    [Range(0, 2)] public float sidewaysFactor = .5f;

    // The maximum amount of downwards jumps allowed
    [Range(0, 10)] [Tooltip("Number of jumps downwards, 10 means infinite")]
    public int maxDownwardsJumps = 10;
    // The current amount of downwards jumps performed
    private int curDownwardsJumps = 0;
    [Tooltip("Downwards swipe intensity")]
    [Range(1, 4)] public float downwardsFactor = 2f;

    private float curSwipeTimer = 0f;
    [Range(0, 2)]
    public float swipeDelay = 1f;

    void Awake() {
        currentJumps = 0;
        currentStickyCooldown = 0f;
        rb = GetComponent<Rigidbody2D>();
        motor = GetComponent<CharacterMotor2D>();
        children = new List<Player>();
        handlingStickyObjectCollision = false;
    }

    // The camera focuses on the largest cluster, so it is told when one starts and when it goes
    private AdvancedCamera cam;

    void Start() {
        cam = Toolbox.FindComponent<AdvancedCamera>();
        if (cam) cam.OnPlayerClusterSpawn(this);
    }

    void OnDestroy() {
        if (cam) cam.OnPlayerClusterDestroyed(this);
    }

    void Update() {
        // Counts the cooldown down to zero and never below it, so a long frame cannot leave it
        // negative and shorten the next cooldown.
        currentStickyCooldown = Mathf.Max(0, currentStickyCooldown - Time.deltaTime);
        // The timer only climbs until it passes swipeDelay, then stops; that is enough for
        // SidewaysDash to see it as ready.
        if (curSwipeTimer <= swipeDelay) {
            curSwipeTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs after every Update, so the sticky flag is cleared once per frame and a cluster left
    /// with one blob is undone that same frame.
    /// </summary>
    void LateUpdate() {
        handlingStickyObjectCollision = false;
		// A cluster of one is no group, so its last blob is set free; the next check then finds
		// zero children and destroys the cluster.
		if (children.Count == 1) {
			DetachChild (children[0]);
		}
        if (children.Count == 0) Destroy(gameObject);
    }

    /// <summary>
    /// Merge a single Player into this cluster.
    /// </summary>
    /// <param name="player">The player to merge into this cluster</param>
    public void Merge(Player player) {
        // AttachChild copies force and maxJumps from the newcomer, so the last blob to join
        // decides these values for the whole cluster.
        AttachChild(player);
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_MERGING, gameObject);
    }

    /// <summary>
    /// Merge another PlayerCluster into this one.
    /// </summary>
    /// <param name="otherCluster"></param>
    public void Merge(PlayerCluster otherCluster) {
        // Attach the children from the other cluster to this one
        foreach (Player otherChild in otherCluster.children) {
            // AttachChild reparents each child, but the children list itself is not changed while
            // it is enumerated, so the loop is not broken. The other cluster stops hearing its death.
            otherChild.onDeath -= otherCluster.HandlePlayerDeath;
            AttachChild(otherChild);
        }
        // Clean up the other cluster
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_MERGING, gameObject);
        // The other cluster is destroyed only after its blobs are moved here, so they are no
        // longer its children when it goes.
        Destroy(otherCluster.gameObject);
    }

    /// <summary>
    /// Call this when you would like the cluster to jump in a direction.
    /// </summary>
    /// <param name="direction">The direction the cluster should jump. This is a direction from the stick input</param>
    /// <param name="strength">The length of the vector coming from the stick input. This will determine how
    /// hard the jump is relative to the length of the input.</param>
    public void Jump(Vector2 direction, float strength) {
        // direction and strength are logged here before strength is clamped below.
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] Jump({0}, {1})", direction, strength);

        // Sounds play only on the first jump since landing; they use the first child, so the
        // cluster needs at least one child here.
        if (currentJumps == 0) {
            children.First().PlayMovementSound();
            children.First().PlayCheeringSound(strength);
        }

        // Check to see if we're the children of another object (the sticky sticky object) or not
        if (transform.parent != null) {
            // Leaving a sticky parent: keep the world position, then undo the inverse scale set in
            // HandleStickyObjectCollision.
            transform.SetParent(null, true);
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Can't jump anymore?
        if (currentJumps >= maxJumps) {
            // With no jumps left the input turns into a dash; a vector pointing within about 45
            // degrees of straight down counts as downward (y <= -0.7).
            Vector2 normalizedVector = direction.normalized;
            children.First().PlayExhaustedSound();

            if(normalizedVector.y <= -0.7) {
                DownwardsDash(direction, strength);
            } else {
                SidewaysDash(direction, strength);
            }

            if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] Cannot jump anymore until landing. Current: {0}, Max: {1}.", currentJumps, maxJumps);
            return;
        }
        // Add jump
        currentJumps += 1;

        // Convert strength (vector length) to force, we can assume the clamping applies here
        strength = Mathf.Clamp01(strength);
        // Apply long jump
        var multiplier = children.Count >= longJumpBlobCount ? longJumpMultiplier : 1f;
        // Apply jumping force (relative to number of players that are attached to this cluster)
        motor.Jump(direction, (this.force * strength * children.Count) * multiplier);

        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] Jump({0}, {1})", direction, strength);

        // The cluster may still be kinematic from a sticky surface; it has to be dynamic again
        // before the jump can move it.
        rb.isKinematic = false;
        foreach (Player child in children) {
            child.SetFallingState();
            // Each child receives the cluster's counters so that every blob shows the same jump
            // state.
            child.SynchronizeJumps(this.currentJumps, this.maxJumps);
            child.rb.isKinematic = false;
            child.animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Jump);
        }
    }

    private void DownwardsDash(Vector2 direction, float strength) {
        // A max of 10 means unlimited, as the tooltip says, so the counter is ignored at that
        // value.
        if (curDownwardsJumps < maxDownwardsJumps || maxDownwardsJumps == 10) {
            strength = Mathf.Clamp01(strength);
            var multiplier = children.Count >= longJumpBlobCount ? longJumpMultiplier : 1f;

            // Same force formula as a jump, scaled by downwardsFactor, for example 2*1*2*1*3 = 12
            // for 3 blobs with no long jump.
            motor.Jump(direction, (this.force * strength * downwardsFactor * multiplier) * children.Count);
            curDownwardsJumps++;
        }
    }

    private void SidewaysDash(Vector2 direction, float strength) {
        // A max of 10 means unlimited sideways dashes.
        if (curSidewaysJumps < maxSidewaysJumps || maxSidewaysJumps == 10) {
            if (curSwipeTimer > swipeDelay) {
                // Any upward part is dropped so the sideways dash stays level; a dash pointing
                // down keeps its y.
                if (direction.normalized.y > 0.1f) {
                    direction = new Vector2(direction.x, 0);
                }
                strength = Mathf.Clamp01(strength);
                var multiplier = children.Count >= longJumpBlobCount ? longJumpMultiplier : 1f;
                motor.Jump(direction, (this.force * strength * sidewaysFactor * multiplier) * children.Count);
            }
            // The count goes up and the timer resets even when the cooldown blocked the push, so a
            // swipe made too soon still uses up a dash.
            curSidewaysJumps++;
            curSwipeTimer = 0;
        }
    }

    /// <summary>
    /// Split up the cluster. Detach every child, and clear the children list.
    /// </summary>
    public void Split() {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] Split()");
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_SPLIT, gameObject);
        // Detach the child from the cluster and remove force
        for (int i = children.Count - 1; i >= 0; i--) {
            children[i].StopExhaustedSound();
            children[i].StopMovementSound();
            // Each blob is pushed out from the cluster centre with an upward bias, and the impulse
            // is capped at a magnitude of 20.
            Vector3 direction = children[i].transform.position - transform.position;
            direction = direction + (Vector3.up * upwardSplitForce);
            // The cooldown is set on each blob before it is freed, so it does not stick again at
            // once.
            children[i].currentStickyCooldown = stickyCooldown;
            children[i].rb.AddForceAtPosition(Vector2.ClampMagnitude((Vector2)direction.normalized * splitForce, 20f), transform.position, ForceMode2D.Impulse);
            DetachChild(children[i]);
        }
    }

    /// <summary>
    /// Handle when the cluster has entered collision with a sticky object.
    /// </summary>
    /// <param name="player">The player (child of the cluster) that first enters collision with the object.</param>
    /// <param name="stickyObject">The sticky object that is being entered.</param>
    public void HandleStickyObjectCollision(Player player, StickyObject stickyObject) {
        // isSticking is never set to true in this class, so this check never returns.
        if (isSticking) return;
        currentStickyCooldown += stickyCooldown;
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] HandleStickyObjectCollision({0}, {1})", player, stickyObject);

        // Attach the cluster to the sticky object
        transform.SetParent(stickyObject.transform.parent, true);
        float parentScaleX = stickyObject.transform.parent.localScale.x;
        float parentScaleY = stickyObject.transform.parent.localScale.y;
        float parentScaleZ = stickyObject.transform.parent.localScale.z;
        // The inverse scale cancels the parent's scale. Example: a parent scale of 2 gives a local
        // scale of 0.5, so the world size stays 1. A zero scale on any axis divides by zero.
        transform.localScale = new Vector3(1 / parentScaleX, 1 / parentScaleY, 1 / parentScaleZ);
        rb.isKinematic = true;

        // Handle sticky object for all the children (natural stickyness)
        foreach (Player child in children) {
            child.currentStickyCooldown = currentStickyCooldown;
            // The cluster stays in place as a kinematic body while the blobs stay dynamic and hang
            // on their springs.
            child.rb.isKinematic = false;
            child.SetPreviousObject(stickyObject.gameObject);
            // The blobs are held by the cluster now, so the sticky object's own suction lets go of
            // them.
            stickyObject.RemovePlayerFromSuctionList(child.rb);
        }
    }

    /// <summary>
    /// Attach a child (Player gameObject) to the cluster. This method also abstracts
    /// the physics that connect the children to the cluster.
    /// </summary>
    /// <param name="player">The player that should be attached to the cluster.</param>
    private void AttachChild(Player player) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] AttachChild({0})", player);
        force = player.force;
        maxJumps = player.maxJumps;
        children.Add(player);
        player.cluster = this;
        player.rb.isKinematic = false;
        player.transform.SetParent(transform, true);
        // The joint sits on the cluster object and connects to the player, so it must be destroyed
        // when the player leaves.
        player.joint = gameObject.AddComponent<SpringJoint2D>();
        player.joint.enabled = true;
        player.joint.connectedBody = player.rb;
        // Rest length equals the blob's solid collider radius, 0.5 if it has none, so each blob
        // rests about one radius from the centre.
        player.joint.distance = GetPlayerColliderRadius(player);
        player.joint.dampingRatio = 0.95f;
        player.joint.frequency = 4f;
        // Collision between the cluster and its own blobs is turned off so they do not push each
        // other apart.
        player.joint.enableCollision = false;
        // Subscribed here and taken off in DetachChild, so a death only reaches the cluster while
        // the blob belongs to it.
        player.onDeath += HandlePlayerDeath;
    }

    /// <summary>
    /// Detach a child from the cluster. This method also abstracts
    /// the process of detaching the child from being a physics influenced object of the cluster.
    /// </summary>
    /// <param name="player">The player that should be detached from the cluster.</param>
    private void DetachChild(Player player) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] DetachChild({0})", player);

        // Remove them from children list
        children.Remove(player);

        // Setup the Player object (child) to be independent from the cluster once again
        if (player) {
            player.cluster = null;
            if (player.transform)
                player.transform.SetParent(null, true);
            if (player.joint) {
                player.joint.enabled = false;
                player.joint.connectedBody = null;
                Destroy(player.joint);
            }
            player.onDeath -= HandlePlayerDeath;
        }
    }

    /// <summary>
    /// Kill each child in hierarchy until none are left.
    /// </summary>
    public void Die() {
        // This relies on each Die() raising onDeath, which detaches the child; otherwise the loop
        // would never end.
        while (children.Count > 0) {
            children.First().Die();
        }
        // After the loop the list is empty, so Split only plays the split sound.
        Split();
    }

    /// <summary>
    /// Resets the jump counters for this cluster and all of its children.
    /// </summary>
    public void ResetJumpCounters() {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] ResetJumpCounters()");
        currentJumps = 0;
        curDownwardsJumps = 0;
        curSidewaysJumps = 0;
        foreach (Player child in children) {
            child.ResetJumpCounters(false);
        }
    }

    /// <summary>
    /// Gets the collider radius for a given Player.
    /// </summary>
    /// <param name="player">The Player who's CircleCollider radius to grab</param>
    /// <returns>The radius as grabbed from the player's CircleCollider2D's radius</returns>
    private float GetPlayerColliderRadius(Player player) {
        float radius = 0.5f;
        CircleCollider2D[] colliders = player.GetComponents<CircleCollider2D>();
        // If there are several solid circle colliders, the last one wins.
        foreach (var col in colliders) {
            if (!col.isTrigger) {
                radius = col.radius;
                if (DEBUG_ENABLED) Debug.LogFormat("[PlayerCluster] Found CircleCollider2D with radius: {0}", radius);
            }
        }
        return radius;
    }

    /// <summary>
    /// Handles what happens when a player has died.
    /// This method is bound to the Player objects onDeath event.
    /// </summary>
    private void HandlePlayerDeath(BaseCharacter character) {
        Player player = (Player)character;
        if (children.Contains(player))
            DetachChild(player);
    }

    /// <summary>
    /// Just a visualization for long jump mechanic.
    /// </summary>
    private void OnDrawGizmos() {
        // Editor only: green shows the base reach and yellow twice that, scaled by the long-jump
        // multiplier.
        var baseJumpStrength = 0.135f;
        var clusterSize = children != null && children.Count >= longJumpBlobCount ? longJumpMultiplier : 1f;
        var calculatedForce = force * baseJumpStrength * clusterSize;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, calculatedForce);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, calculatedForce * 2f);
    }
}
