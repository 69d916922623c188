/*
 * Controls one player character. It turns swipe input into jumps and dashes, keeps jump counters,
 * merges with other players into clusters on contact, sticks to sticky objects, and drives mood,
 * animation, the jump indicator and audio events. Jump spends one of maxJumps, and once all are
 * spent it falls back to a downward or sideways dash, each with its own limit. Landing on terrain,
 * hitting a sticky object or merging with another player calls ResetJumpCounters. While the player
 * belongs to a cluster, jumps and sticking go to the cluster instead of this player's own motor.
 * Update runs the timers, the off-screen death countdown and a stuck-jump recovery, and LateUpdate
 * clears the per-frame collision flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PlayerAnimationHandler))]
public class Player : BaseCharacter
{
    #region Wwise Constants
    /// <summary>
    /// Wwise event, state group and switch names passed to AudioManager; the landing switch picks
    /// the stone or glue variant.
    /// </summary>
    private const string EVENT_LANDING = "Play_Landing";
    private const string STATEGROUP_LANDING = "Platform_Materials";
    private const string STATEGROUP_LANDING_STONE = "Stone";
    private const string STATEGROUP_LANDING_GLUE = "Glue";

    private const string EVENT_DEATH = "Play_Hero_Death";

    private const string RTPC_MOVEMENT_SPEED = "Hero_Movement_Speed";
    private const string EVENT_MOVEMENT_START = "Play_Hero_Movement";
    private const string EVENT_MOVEMENT_STOP = "Stop_Hero_Movement";

    private const string EVENT_CHEERING = "Play_Cheering";

    /// <summary>
    /// Movement switch, chosen by cluster size in PlayMovementSound.
    /// </summary>
    private const string STATEGROUP_MOVEMENT = "Amount_Of_Germs";
    private const string STATEGROUP_MOVEMENT_SINGLE = "Single";
    private const string STATEGROUP_MOVEMENT_PACK = "Pack";
    private const string STATEGROUP_MOVEMENT_LOTS = "Lots";

    private const string EVENT_EXHAUSTED_START = "Play_Exhausted";
    private const string EVENT_EXHAUSTED_STOP = "Stop_Exhausted";
    #endregion

    readonly bool DEBUG_ENABLED = false;

    /// <summary>
    /// onJump is invoked only when a jump is actually spent, never on dashes; onLand is invoked on
    /// every ResetJumpCounters, so it also fires on merges, sticky hits and the stuck-jump
    /// recovery.
    /// </summary>
    public Action<Player> onJump;
    public Action<Player> onLand;

    [Range(0.0f, 50.0f)]
    public float force = 10f;
    [Range(0, 5)]
    public int maxJumps = 2;
    [Range(0.0f, 2.0f)]
    [Tooltip("Double jump intensity")]
    public float doubleJumpFactor = 0.5f;
    [Range(1.0f, 10.0f)]
    [Tooltip("When the player reaches this velocity, Wwise changes the intensity of movement sounds. Interpolates for smooth transitions.")]
    public float wwiseMaxVelocity = 5f;
    [Range(0f, 1f)]
    [Tooltip("The cheering sound will play when jumping with this strengh or higher.")]
    public float wwiseCheeringJumpStrength = 0.8f;

    /// <summary>
    /// A value of 10 removes the limit because SidewaysDash checks for it explicitly; DownwardsDash
    /// does the same with maxDownwardsJumps.
    /// </summary>
    [Range(0f, 10.0f)]
    [Tooltip("Number of jumps sideways, 10 means infinite")]
    public int maxSidewaysJumps = 2;
    [Tooltip("Sideways swipe intensity")]
    [Range(0.0f, 2.0f)]
    public float sidewaysFactor = 0.5f;

    [Tooltip("Number of jumps downwards, 10 means infinite")]
    [Range(0.0f, 10.0f)]
    public int maxDownwardsJumps = 10;
    [Tooltip("Downwards swipe intensity")]
    [Range(1f, 4.0f)]
    public float downwardsFactor = 2.0f;
    [Range(0f, 2.0f)]
    public float swipeDelay = 1f;

    [Tooltip("Amount of seconds before a player dies")]
    [Range(2.0f, 20.0f)]
    public float deathDelay = 10f;

    int curSidewaysJumps = 0;
    int curDownwardsJumps = 0;
    /// <summary>
    /// Counts up in Update until it passes swipeDelay and is zeroed by each sideways dash; starting
    /// at 0 also delays the first sideways dash after spawn.
    /// </summary>
    float curSwipeTimer = 0;

    /// <summary>
    /// Seconds added to currentStickyCooldown per glue landing; while the cooldown is above zero,
    /// landing sound and effects are suppressed.
    /// </summary>
    float stickyCooldown = 0.25f;

    /// <summary>
    /// Seconds the body must stay nearly still with all jumps spent before FixCantJumpBug resets
    /// the counters.
    /// </summary>
    float cantJumpFixTime = 1f;
    float currentCantJumpFixTime = 1f;

    bool hasWon = false;
    [Range(-100f, 100f)]
    public int rotationSpeed = -10;

    public PlayerCluster cluster { get; set; }
    public SpringJoint2D joint { get; set; }
    /// <summary>
    /// Per-frame flags set by the collision handlers and cleared in LateUpdate.
    /// </summary>
    public bool handlingClusterCollision { get; private set; }
    public bool handlingStickyObjectCollision { get; private set; }

    public PlayerAnimationHandler animHandler { get; private set; }

    public int currentJumps { get; private set; }
    public float currentStickyCooldown { get; set; }

    AdvancedCamera cam;
    Camera myCamera;

    PlayerMoodHandler moodHandler;
    PlayerJumpIndicator jumpIndicator;
    GameObject previousHitObject = null;

    public bool isMenuItem = false;
    /// <summary>
    /// Makes Die run once, which matters because several PrepareForDeath coroutines can reach it.
    /// </summary>
    bool hasDied;

    #region Public Functions
    public override void Die()
    {
        if (hasDied)
            return;

        hasDied = true;

        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_DEATH, gameObject);
        PlayerDeathEffect.Spawn(transform.position, transform.rotation);

        // Stops the event started by PlayMovementSound before handing over to BaseCharacter.Die.
        StopMovementSound();
        base.Die();
    }

    public void PlayMovementSound()
    {
        // Only a grounded player starts the movement event; Jump calls this before incrementing
        // currentJumps, so it sounds on the first jump and not on later ones.
        if (currentJumps > 0)
            return;

        string movementStateValue = STATEGROUP_MOVEMENT_SINGLE;

        if (cluster != null)
        {
            // Fewer than five cluster children select Pack, otherwise Lots; e.g. 3 children give
            // Pack and 7 give Lots. The switch is set before the event is triggered.
            movementStateValue = cluster.children.Count < 5 ? STATEGROUP_MOVEMENT_PACK : STATEGROUP_MOVEMENT_LOTS;
        }

        Toolbox.FindRequiredComponent<AudioManager>().SetSwitch(STATEGROUP_MOVEMENT, movementStateValue, gameObject);
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_MOVEMENT_START, gameObject);

        if (DEBUG_ENABLED)
            Debug.LogFormat("[Player] PlayMovementSound({0})", movementStateValue);
    }
    public void StopMovementSound()
    {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_MOVEMENT_STOP, gameObject);
    }
    public void PlayExhaustedSound()
    {
        // Stops any running exhausted event before starting it again, so each call restarts the
        // sound.
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_EXHAUSTED_STOP, gameObject);
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_EXHAUSTED_START, gameObject);
    }
    public void StopExhaustedSound()
    {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_EXHAUSTED_STOP, gameObject);
    }

    private void PlayLandingSound(string landingStateValue)
    {
        // Ends the movement event first, so the landing sound replaces it.
        StopMovementSound();
        Toolbox.FindRequiredComponent<AudioManager>().SetSwitch(STATEGROUP_LANDING, landingStateValue, gameObject);
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_LANDING, gameObject);
    }

    public void PlayCheeringSound(float strength)
    {
        // Strictly greater: at the default 0.8, strength 0.8 gives no cheer and 0.81 does.
        if (strength > wwiseCheeringJumpStrength)
        {
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_CHEERING, gameObject);
        }

    }

    public int size
    {
        get
        {
            // A lone player counts as size 1.
            return cluster != null ? cluster.size : 1;
        }
    }

    public void ResetJumpCounters(bool includeCluster)
    {
        if (DEBUG_ENABLED)
            Debug.LogFormat("[Player] ResetJumpCounters()");

        currentJumps = 0;
        curDownwardsJumps = 0;
        curSidewaysJumps = 0;

        if (onLand != null)
            onLand(this);

        moodHandler.SetMood(PlayerMoodHandler.PlayerMood.Idle);
        jumpIndicator.SetTexture(currentJumps, maxJumps);

        // With includeCluster the cluster resets all members and this player's Land animation is
        // not set here; otherwise only this player plays Land.
        if (includeCluster && cluster != null)
        {
            cluster.ResetJumpCounters();
        }
        else
        {
            animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Land);
        }

    }

    public void Jump(Vector2 direction, float strength)
    {
        if (cluster == null)
        {
            PlayMovementSound();
            PlayCheeringSound(strength);
        }

        // Once all jumps are spent the swipe becomes a dash. A normalized y of -0.7 or less, e.g.
        // direction (1,-1) with y≈-0.707, gives a downward dash, while (1,-0.5) with y≈-0.447 goes
        // sideways. Neither path increments currentJumps or raises onJump.
        if (currentJumps >= maxJumps)
        {
            moodHandler.SetMood(PlayerMoodHandler.PlayerMood.Tired);

            if (cluster == null)
            {
                PlayExhaustedSound();
            }

            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] Cannot jump anymore until landing. Current: {0}, Max: {1}.", currentJumps, maxJumps);

            if (direction.normalized.y <= -0.7)
            {
                DownwardsDash(direction, strength);
            }
            else
            {
                SidewaysDash(direction, strength);
            }

            return;
        }

        currentJumps++;
        // Clearing the previous hit lets the next contact with the same object, or with another
        // cluster's player, count again.
        previousHitObject = null;

        moodHandler.SetMood(PlayerMoodHandler.PlayerMood.Happy);
        jumpIndicator.SetTexture(currentJumps, maxJumps);

        if (cluster)
        {
            cluster.Jump(direction, strength);
        }
        else
        {
            // Detaches from any sticky parent left by HandleStickyObjectCollision and restores
            // unit scale before the motor launches the player.
            transform.SetParent(null, true);
            transform.localScale = new Vector3(1, 1, 1);

            // Strength is clamped to 0..1, then scaled: with force 10 and strength 1.3, the first
            // jump uses 10 and the second 10 × 1 × 0.5 = 5.
            if (currentJumps > 1)
            {
                strength = Mathf.Clamp01(strength);
                motor.Jump(direction, force * strength * doubleJumpFactor);
            }
            else
            {
                strength = Mathf.Clamp01(strength);
                motor.Jump(direction, force * strength);
            }
            animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Jump);
        }

        if (cam)
        {
            cam.SetLastlySwipedTarget(gameObject);
        }

        if (onJump != null)
            onJump(this);
    }

    /// <summary>
    /// Updates mood and indicator from counts supplied by the caller without touching this player's
    /// own counters: Happy while current &lt; max, else Tired.
    /// </summary>
    public void SynchronizeJumps(int current, int max)
    {
        previousHitObject = null;
        moodHandler.SetMood((current < max) ? PlayerMoodHandler.PlayerMood.Happy : PlayerMoodHandler.PlayerMood.Tired);
        
        jumpIndicator.SetTexture(current, max);
    }

    void DownwardsDash(Vector2 direction, float strength)
    {
        // 10 means unlimited; otherwise at most maxDownwardsJumps downward dashes are allowed
        // until ResetJumpCounters zeroes the count. The cluster receives the unclamped strength
        // times downwardsFactor, while a lone player clamps to 0..1 first.
        if (curDownwardsJumps < maxDownwardsJumps || maxDownwardsJumps == 10)
        {
            if (cluster)
            {
                cluster.Jump(direction, strength * downwardsFactor);
            }
            else
            {
                strength = Mathf.Clamp01(strength);
                motor.Jump(direction, force * strength * downwardsFactor);
                animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Jump);
            }

            if (cam)
            {
                cam.SetLastlySwipedTarget(gameObject);
            }
            curDownwardsJumps++;
        }
    }

    void SidewaysDash(Vector2 direction, float strength)
    {
        if (curSidewaysJumps < maxSidewaysJumps || maxSidewaysJumps == 10)
        {
            // Dashes closer together than swipeDelay seconds are dropped without being counted.
            if(curSwipeTimer > swipeDelay)
            {
                if (cluster)
                {
                    cluster.Jump(direction, strength * sidewaysFactor);
                }
                else
                {
					// Workaround to be able to swipe in both direction with nothing happening
                    if (direction.normalized.y > 0.1f)
                    {
                        direction.y = 0;
                    }

                    strength = Mathf.Clamp01(strength);
                    motor.Jump(direction, force * strength * sidewaysFactor);
                    animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Jump);
                }

                if (cam)
                {
                    cam.SetLastlySwipedTarget(gameObject);
                }

                // The count and timer change only when a dash happened, so a rejected swipe costs
                // nothing.
                curSidewaysJumps++;
                curSwipeTimer = 0;
            }
        }
    }

    public void SetPreviousObject(GameObject prevGO)
    {
        previousHitObject = prevGO;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // When the last contact was a player from a different cluster, or is the object hit again,
        // the collision is ignored until Jump or SynchronizeJumps clears previousHitObject.
        if (previousHitObject != null)
        {
            var otherPlayer = previousHitObject.GetComponent<Player>();
            if (otherPlayer != null && otherPlayer.cluster != cluster)
            {
                return;
            }

            if (previousHitObject == other.gameObject)
            {
                return;
            }
        }

        // The hit collider may sit on a child object, so the parent chain is searched when the
        // object itself has no Player.
        Player hitPlayer = other.gameObject.GetComponent<Player>();
        if (!hitPlayer)
        {
            hitPlayer = other.gameObject.GetComponentInParent<Player>();
        }

        if (hitPlayer)
        {
            HandlePlayerCollision(hitPlayer);
        }

        StickyObject hitStickyObject = other.gameObject.GetComponent<StickyObject>();
        if (hitStickyObject)
        {
            HandleStickyObjectCollision(hitStickyObject);
        }

        // A terrain hit always resets jumps for the whole cluster. Landing effects and the stone
        // sound play only when neither this player's nor its cluster's sticky cooldown is running,
        // so no stone landing follows a glue landing within the cooldown.
        if (other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            ResetJumpCounters(true);

            if ((cluster == null || cluster.currentStickyCooldown == 0) && currentStickyCooldown == 0)
            {
                PlayLandingEffects();
                PlayLandingSound(STATEGROUP_LANDING_STONE);
            }
        }

        // Recorded after handling, so the same object, or a player of another cluster, is skipped
        // on the next contact.
        previousHitObject = other.gameObject;
    }

    void HandlePlayerCollision(Player otherPlayer)
    {
        // Both players get OnCollisionEnter2D for the same contact. Whichever handles it first
        // sets its flag, so the other returns here and the merge runs once until LateUpdate clears
        // the flags.
        if (otherPlayer.handlingClusterCollision == true)
            return;

        // Set before the same-cluster check, so even a contact between players already in one
        // cluster blocks the partner's handling this frame.
        handlingClusterCollision = true;

        if (cluster != null && cluster == otherPlayer.cluster)
            return;

        // The four branches cover which side has a cluster; each ends in one shared cluster and a
        // full jump reset.
        if (cluster == null && otherPlayer.cluster == null)
        {
            // Neither has cluster, create one and merge both (this)
            cluster = CreateNewCluster();
            // The new cluster is spawned at this player's position and both players are merged
            // into it.
            cluster.Merge(this);
            cluster.Merge(otherPlayer);

            ResetJumpCounters(true);

            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] HandlePlayerCollision({0}) -> Neither has cluster", otherPlayer);
        }
        else if (cluster != null && otherPlayer.cluster != null)
        {
            // Both have cluster, merge with otherPlayer's cluster
            cluster.Merge(otherPlayer.cluster);

            ResetJumpCounters(true);

            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] HandlePlayerCollision({0}) -> Both have cluster", otherPlayer);
        }
        else if (cluster != null && otherPlayer.cluster == null)
        {
            // We have cluster, and other doesnt
            cluster.Merge(otherPlayer);

            ResetJumpCounters(true);

            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] HandlePlayerCollision({0}) -> We have cluster, and other doesnt", otherPlayer);
        }
        else if (cluster == null && otherPlayer.cluster != null)
        {
            // Other has cluster, but we dont
            otherPlayer.cluster.Merge(this);

            ResetJumpCounters(true);

            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] HandlePlayerCollision({0}) -> Other has cluster, but we dont", otherPlayer);
        }

    }

    void HandleStickyObjectCollision(StickyObject stickyObject)
    {
        // Jumps are reset on every sticky contact, even during the cooldown; only the sound, the
        // effects and the sticking itself are skipped.
        ResetJumpCounters(true);

        if (currentStickyCooldown > 0)
            return;

        PlayLandingSound(STATEGROUP_LANDING_GLUE);
        PlayLandingEffects();
        // Added rather than assigned; Update counts it back down to 0, so 0.25 s after a glue
        // landing the next one is heard again.
        currentStickyCooldown += stickyCooldown;

        if (cluster != null)
        {
            if (DEBUG_ENABLED)
                Debug.LogFormat("[Player] HandleStickyObjectCollision({0}) -> Delegate to Cluster", stickyObject);

            cluster.HandleStickyObjectCollision(this, stickyObject);
        }
        else
        {
            // Keeps the player from being attached twice in one frame.
            if (!handlingStickyObjectCollision)
            {
                if (DEBUG_ENABLED)
                    Debug.LogFormat("[Player] HandleStickyObjectCollision({0}) -> Handle Self", stickyObject);

                // A kinematic body is no longer moved by physics forces, so the player stays put
                // until Jump reparents it.
                rb.isKinematic = true;
                handlingStickyObjectCollision = true;

                transform.SetParent(stickyObject.transform.parent, true);
                // Parenting keeps the world position, and the inverse scale cancels the parent's
                // scale, e.g. a parent scaled (2, 4, 1) gives a local scale of (0.5, 0.25, 1).
                transform.localScale = new Vector3(1 / stickyObject.transform.parent.localScale.x, 1 / stickyObject.transform.parent.localScale.y, 1 / stickyObject.transform.parent.localScale.z);

            }
        }
    }

    #endregion

    #region Private Functions

    IEnumerator PrepareForDeath()
    {
        // Death is delayed, not immediate; Update stops this coroutine with StopAllCoroutines once
        // the player is back on screen.
        yield return new WaitForSeconds(deathDelay);
        Die();
    }

    private PlayerCluster CreateNewCluster()
    {
        if (DEBUG_ENABLED)
            Debug.LogFormat("[Player] CreateNewCluster()");

        // Loads the prefab named PlayerCluster from a Resources folder and spawns it at this
        // player's position.
        GameObject clusterPrefab = Resources.Load<GameObject>("PlayerCluster");
        GameObject go = Instantiate(clusterPrefab, transform.position, Quaternion.identity) as GameObject;
        PlayerCluster cluster = go.GetComponent<PlayerCluster>();

        return cluster;
    }

    void PlayLandingEffects()
    {
        if (cluster != null)
        {
            // Each cluster member spawns bubble and powder effects at its own position.
            foreach (Player player in cluster.children)
            {
                BubbleLandingEffect.Spawn(player.transform.position, player.transform.rotation);
                PowderLandingEffect.Spawn(player.transform.position, player.transform.rotation);
            }
        }
        else
        {
            BubbleLandingEffect.Spawn(transform.position, transform.rotation);
            PowderLandingEffect.Spawn(transform.position, transform.rotation);
        }
    }

    #endregion

    #region MonoBehaviour Overrides
    protected override void Awake()
    {
        base.Awake();

        handlingClusterCollision = false;
        handlingStickyObjectCollision = false;
        currentJumps = 0;
        currentStickyCooldown = 0;
        // myCamera feeds the off-screen check in Update, so the scene needs a main camera.
        myCamera = Camera.main;
        animHandler = GetComponent<PlayerAnimationHandler>();
        moodHandler = GetComponent<PlayerMoodHandler>();
        jumpIndicator = GetComponent<PlayerJumpIndicator>();
        hasWon = false;
    }

    protected override void Start()
    {
        base.Start();
        // Menu instances skip camera, player manager and checkpoint registration; each lookup is
        // optional and is ignored when absent.
        if (!isMenuItem)
        {
            cam = Toolbox.FindComponent<AdvancedCamera>();
            if (cam)
            {
                cam.OnPlayerSpawn(this);
            }
            
            PlayerManager manager = Toolbox.FindComponent<PlayerManager>();
            if (manager)
            {
                manager.RegisterPlayerSpawned(this);
            }
            
            CheckpointManager checkpointManager = Toolbox.FindComponent<CheckpointManager>();
            if (checkpointManager)
            {
                checkpointManager.CreateDefaultCheckpoint(this);
            }
        }
    }

    protected override void Update()
    {
        // After StartWinRotation the player only spins, at rotationSpeed × 10 degrees per second
        // (−100 for the default), and the cooldown, off-screen and stuck checks all stop.
        if (hasWon)
        {
            transform.Rotate(Vector3.forward, Time.deltaTime * rotationSpeed * 10f);
            return;
        }
        currentStickyCooldown = Mathf.Max(0, currentStickyCooldown - Time.deltaTime);

        // Viewport coordinates run from 0 to 1 across the screen, with a 0.1 margin allowed, so x
        // = 1.15 counts as off-screen.
        var screenPos = myCamera.WorldToViewportPoint(transform.position);
        if(screenPos.x > 1.1f || screenPos.x < -0.1f || screenPos.y > 1.1f || screenPos.y < -0.1f)
        {
            // A new coroutine starts every frame the player is off-screen; the first to finish
            // after deathDelay calls Die, and hasDied makes later ones return.
            StartCoroutine(PrepareForDeath());
        }
        else
        {
            StopAllCoroutines();
        }

        FixCantJumpBug();

        // The timer stops growing once it exceeds swipeDelay.
        if(curSwipeTimer <= swipeDelay)
        {
            curSwipeTimer += Time.deltaTime;
        }

    }

	void FixedUpdate()
    {
        // Lerp clamps its factor, so speed maps linearly to 0..1: speed 2.5 with a maximum of 5
        // gives 0.5, and any speed of 5 or more gives 1.
        float wwiseMovementSpeed = Mathf.Lerp(0, 1, rb.velocity.magnitude / wwiseMaxVelocity);
        Toolbox.FindRequiredComponent<AudioManager>().SetRTPC(RTPC_MOVEMENT_SPEED, wwiseMovementSpeed, gameObject);
    }


    private void LateUpdate()
    {
        // Clears the per-frame guards after the frame's collision callbacks have run.
        handlingClusterCollision = false;
        handlingStickyObjectCollision = false;
    }

	private void OnDrawGizmos()
	{
        // Editor-only preview for lone players, with radii of force × 0.135 and twice that, e.g.
        // 1.35 and 2.7 for force 10.
        float speedMultiplier = 0.135f;

        if (cluster == null)
        {
            float velocityMagnitude = force * speedMultiplier;

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, velocityMagnitude);

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, velocityMagnitude * 2);
        }
	}

    public void SetFallingState()
    {
        // Sad while jumps remain, Tired once all are spent.
        moodHandler.SetMood((currentJumps < maxJumps)? PlayerMoodHandler.PlayerMood.Sad : PlayerMoodHandler.PlayerMood.Tired);
        animHandler.SetState(PlayerAnimationHandler.PlayerAnimationState.Falling);
    }

    public void AddJump()
    {
        // Raises the count without updating mood or the jump indicator.
        currentJumps++;
    }

    public void StartWinRotation()
    {
        hasWon = true;
        // Random.Range with ints excludes the upper bound, so it yields −1, 0 or 1. Only 1 keeps
        // the sign, so the direction flips two times in three.
        rotationSpeed *= UnityEngine.Random.Range(-1, 2) > 0 ? 1 : -1;

        var jumpRot = GetComponentInChildren<PlayerJumpRotation>();
        if (jumpRot)
        {
            jumpRot.enabled = false;
        }
    }

    void FixCantJumpBug()
    {
        // Any speed above 0.1 refills the timer; only continuous stillness drains it.
        if (rb.velocity.magnitude > 0.1f)
        {
            currentCantJumpFixTime = cantJumpFixTime;
        }
        else
        {
            currentCantJumpFixTime = Mathf.Max(0, currentCantJumpFixTime - Time.deltaTime);
            // Requires the timer to reach zero and exactly maxJumps spent; the full reset then
            // sets currentJumps to 0, so this does not repeat next frame.
            if (currentCantJumpFixTime == 0 && currentJumps == maxJumps)
            {
                if(DEBUG_ENABLED)
                    Debug.LogFormat("[Player] Activating cant jump fix, resetting jump counters");

                ResetJumpCounters(true);
            }
        }
    }
    #endregion
}
