/*
 * Models an enemy that reacts to the player's size by switching between patrol, aggression, love,
 * fear and flight. It requires one component per behavior, and SetState enables only the matching
 * one, disabling the rest; Idle enables none. AggressiveAIBehavior calls SwitchStateForPlayer each
 * frame, which compares the player's size with this enemy's and changes state when the match has
 * changed. On death it spawns effects and a burst of new players around itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(FleeAIBehavior))]
[RequireComponent(typeof(ScaredAIBehavior))]
[RequireComponent(typeof(PatrolAIBehavior))]
[RequireComponent(typeof(LoveAIBehavior))]
[RequireComponent(typeof(AggressiveAIBehavior))]
public class Enemy : BaseCharacter {
    private const string CHILD_SPAWN_EVENT = "Play_ChildSpawn";

    public enum EnemyState { Idle, Patrol, Aggressive, Love, Scared, Fleeing }

    private readonly bool DEBUG_ENABLED = false;

    private Material auraMat;

    public bool dieOnPlayerCollision;
    public MeshRenderer auraRenderer;

    // Behaviors
    private EnemyMoodHandler moodHandler;
    private EnemyAnimationHandler animHandler;

    private Enemy.EnemyState state;
    private PatrolAIBehavior patrolAIBehavior;
    private AggressiveAIBehavior aggressiveAIBehavior;
    private LoveAIBehavior loveAIBehavior;
    private ScaredAIBehavior scaredAIBehavior;
    private FleeAIBehavior fleeAIBehavior;

    [Range(0, 10)]
    [SerializeField]
    [Tooltip("The distance from FemaleGerm that new PlayerGerms are spawned, to avoid triggering clustering mechanic on Player spawn. Tweak this until PlayerGerms do not cluster up when FemaleGerm dies.")]
    protected float birthStartDistance = 1f;

    [SerializeField]
    protected int playersToSpawn = 5;
    [SerializeField]
    protected float spawnForce = 10f;


    [Range(1, 20)]
    [Tooltip("The size that the FemaleGerm represents. Used for determining whether or not the it should become scared, loving or aggressive.")]
    [SerializeField]
    protected int size = 1;
    [Tooltip("Determines when the FemaleGerm will be scared of the player. If set to 3, and the playercluster is at least 3 bigger, then the FemaleGerm will become scared.")]
    [Range(1, 10)]
    [SerializeField]
    protected int scaredSizeDifference= 3;

    public Sight sight {get; protected set; }
    [Range(1, 10)]
    [Tooltip("When the player reaches this velocity, Wwise changes the intensity of movement sounds. Interpolates for smooth transitions.")]
    public float wwiseMaxVelocity = 5f;

    protected override void Awake() {
        base.Awake();
        // Zero gravity keeps the body from falling in the 2D plane.
        rb.gravityScale = 0f;
        sight = GetComponentInChildren<Sight>();
        patrolAIBehavior = GetComponent<PatrolAIBehavior>();
        aggressiveAIBehavior = GetComponent<AggressiveAIBehavior>();
        loveAIBehavior = GetComponent<LoveAIBehavior>();
        scaredAIBehavior = GetComponent<ScaredAIBehavior>();
        fleeAIBehavior = GetComponent<FleeAIBehavior>();
        // Every behavior starts disabled here; Start then enables Patrol through SetState.
        patrolAIBehavior.ActivateBehavior(false);
        aggressiveAIBehavior.ActivateBehavior(false);
        loveAIBehavior.ActivateBehavior(false);
        scaredAIBehavior.ActivateBehavior(false);
        fleeAIBehavior.ActivateBehavior(false);

        moodHandler = GetComponent<EnemyMoodHandler>();
        animHandler = GetComponent<EnemyAnimationHandler>();
        // Renderer.material gives this enemy its own material instance, so tint changes affect
        // only this enemy.
        auraMat = auraRenderer.material;

        // A missing effect is only logged; Awake carries on.
        if (smallHeartsEffect == null) {
            Debug.LogErrorFormat("<color=red>Missing assigned smallHeartsEffect reference on {0}</color>", this.gameObject);
        }
    }

    protected override void Start() {
        base.Start();
        SetState(EnemyState.Patrol);
    }

    protected override void Update() {
        base.Update();
    }

    private void FixedUpdate() {
        // While the motor is stopped, each physics step blends velocity halfway to zero, e.g. 4,
        // 2, 1, 0.5, so the body glides to rest.
        if (motor.GetState() == CharacterMotor2D.CharacterMotor2DState.Stopped) {
            motor.rb.velocity = Vector3.Lerp(rb.velocity, Vector3.zero, 0.5f);
        }
    }

    void OnCollisionEnter2D(Collision2D other) {
        Player player = other.gameObject.GetComponent<Player>();
        // Dies only if dieOnPlayerCollision is set and the other body carries a Player component.
        if (player && dieOnPlayerCollision) {
            Die();
        }
    }

    /// <summary>
    /// Spawns effects and the new players at this enemy's pose, resets music and switches slow
    /// motion off with the argument true before the base death runs.
    /// </summary>
    public override void Die() {
        FemaleGermDeathEffect.Spawn(transform.position, transform.rotation);
        MediumHeartsEffect.Spawn(transform.position, transform.rotation);
        SpawnAdditionalPlayers();
        Toolbox.FindRequiredComponent<MusicManager>().TriggerStingerLove();
        Toolbox.FindRequiredComponent<MusicManager>().RequestDefault();
        Toolbox.FindRequiredComponent<TimeManager>().DeactivateSlowmotion(true);
        base.Die();
    }

    private void SpawnAdditionalPlayers() {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(CHILD_SPAWN_EVENT, this.gameObject);
        // Each new player gets a random unit direction from the normalized insideUnitCircle point,
        // receives an impulse of spawnForce along it and is moved birthStartDistance along it,
        // e.g. 5 players at distance 1 start scattered about one unit out.
        for (int i = 0; i < playersToSpawn; i++) {
            GameObject player = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("Player");
            GameObject newPlayerObject = Instantiate(player, transform.position, transform.rotation) as GameObject;
            Player newPlayer = newPlayerObject.GetComponent<Player>();
            Vector2 circleOffset = Random.insideUnitCircle.normalized;
            newPlayer.rb.AddForceAtPosition(circleOffset * spawnForce, transform.position, ForceMode2D.Impulse);
            newPlayer.transform.Translate(circleOffset * birthStartDistance);
        }
    }

    /// <summary>
    /// The state field is set first, then mood, animation and aura tint; Fleeing and Scared leave
    /// the tint at its previous color. Every behavior is then activated or deactivated, even when
    /// the state did not change.
    /// </summary>
    public void SetState(EnemyState newState) {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[Enemy] Switching state from {0} to {1}", state, newState);
        }
        state = newState;
        switch (newState) {
            case EnemyState.Aggressive:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.Angry);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Aggressive);
                auraMat.SetColor("_TintColor", Color.red);
                break;
            case EnemyState.Fleeing:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.Scared);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Idle);
                break;
            case EnemyState.Idle:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.Idle);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Idle);
                auraMat.SetColor("_TintColor", Color.yellow);
                break;
            case EnemyState.Love:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.KissLeft);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Idle);
                auraMat.SetColor("_TintColor", Color.green);
                break;
            case EnemyState.Patrol:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.Idle);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Idle);
                auraMat.SetColor("_TintColor", Color.yellow);
                break;
            case EnemyState.Scared:
                moodHandler.SetMood(EnemyMoodHandler.EnemyMood.Scared);
                animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Idle);
                break;
        }
        // Exactly one flag is true for Patrol, Aggressive, Love, Scared or Fleeing; Idle leaves
        // all behaviors disabled.
        patrolAIBehavior.ActivateBehavior(state == EnemyState.Patrol);
        aggressiveAIBehavior.ActivateBehavior(state == EnemyState.Aggressive);
        loveAIBehavior.ActivateBehavior(state == EnemyState.Love);
        scaredAIBehavior.ActivateBehavior(state == EnemyState.Scared);
        fleeAIBehavior.ActivateBehavior(state == EnemyState.Fleeing);
    }

    /// <summary>
    /// The size bands are exclusive, so at most one branch can match; a branch fires only if it
    /// would change the state, and returns true so the caller skips the rest of its frame. A null
    /// player, or one matching the current state, returns false.
    /// </summary>
    public bool SwitchStateForPlayer(Player player) {
        if (player != null) {
            if (state != EnemyState.Scared && IsPlayerSizeTooBig(player)) {
                motor.Stop();
                SetState(EnemyState.Scared);
                return true;
            }
            if (state != EnemyState.Love && IsPlayerSizeJustRight(player)) {
                motor.Stop();
                SetState(EnemyState.Love);
                return true;
            }
            if (state != EnemyState.Aggressive && IsPlayerSizeTooSmall(player)) {
                motor.Stop();
                SetState(EnemyState.Aggressive);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// With size 5 and scaredSizeDifference 3: player sizes below 5 are too small (Aggressive), 5
    /// to 7 just right (Love), 8 and above too big (Scared).
    /// </summary>
    public bool IsPlayerSizeTooBig(Player player) {
        if (player == null) {
            Debug.LogWarningFormat("[Enemy] IsPlayerTooBig: Player is null");
            return false;
        }
        return player.size >= size + scaredSizeDifference;
    }

    public bool IsPlayerSizeTooSmall(Player player) {
        if (player == null) {
            Debug.LogWarningFormat("[Enemy] IsPlayerTooSmall: Player is null");
            return false;
        }
        return player.size < size;
    }
    /// <summary>
    /// Defined as neither too big nor too small, so the three tests split sizes into three
    /// non-overlapping bands.
    /// </summary>
    public bool IsPlayerSizeJustRight(Player player) {
        if (player == null) {
            Debug.LogWarningFormat("[Enemy] IsPlayerJustRightSize: Player is null");
            return false;
        }
        return !IsPlayerSizeTooBig(player) && !IsPlayerSizeTooSmall(player);
    }
}
