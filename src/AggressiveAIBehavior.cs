/*
 * Drives an enemy while it hunts a smaller player: Update chases the closest visible player, stops
 * to charge an attack once within attackRange, and kills the player if still in range when the
 * charge ends. Losing sight starts a timed investigation, after which the enemy retraces the
 * breadcrumb stack of positions it laid while chasing, newest first, and hands control back to
 * patrol when the stack empties. Enemy.SetState enables this component through ActivateBehavior,
 * and Enemy.SwitchStateForPlayer can hand control to another behavior at the start of any frame.
 * Audio events, music requests and bubble effects start and stop with activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AggressiveAIBehavior : BaseAIBehavior {
    /// <summary>
    /// Event names passed to AudioManager.TriggerEvent together with this game object.
    /// </summary>
    private const string ATTACK_CHARGE_EVENT = "Play_ChargingAttack";
    private const string ATTACK_MISS_EVENT = "Play_AttackMiss";
    private const string ATTACK_HIT_EVENT = "Play_AttackHit";
    private const string PLAYER_SPOTTED_WARNING_EVENT = "Play_AggroAttackMode";
    private const string START_CHASING_EVENT = "Play_NPC_Pursuing_AttackMode";
    private const string STOP_CHASING_EVENT = "Stop_NPC_Pursuing_AttackMode";

    /// <summary>
    /// Movement phase; Idle is only the starting value and becomes Chasing on the first active
    /// frame.
    /// </summary>
    public enum AggressiveState {
        Idle,
        Chasing,
        Investigating,
        ReturningToPatrol
    }

    /// <summary>
    /// Attack sub-state, advanced only inside DoChasing: NotAttacking, then ChargingAttack, then
    /// one of the two recovery states, then NotAttacking again.
    /// </summary>
    public enum AttackState {
        NotAttacking,
        ChargingAttack,
        RecoveringFromAttackMiss,
        RecoveringFromAttackHit
    }

    private readonly bool DEBUG_ENABLED = false;

    [SerializeField]
    [Range(0.1f, 8f)]
    private float chaseSpeed = 2f;

    [SerializeField]
    private float investigateTime = 2f;
    /// <summary>
    /// Each current timer is clamped by its update code to exactly its configured bound, so an
    /// exact equality test can end the phase.
    /// </summary>
    private float currentInvestigateTime;

    [SerializeField]
    private float preAttackChargeUpTime = 0.5f;
    private float currentPreAttackChargeUpTime;

    [SerializeField]
    private float postAttackMissRecoveryTime = 0.5f;
    private float currentPostAttackMissRecoveryTime;

    [SerializeField]
    private float postAttackHitRecoveryTime = 1.5f;
    private float currentPostAttackHitRecoveryTime;

    [SerializeField]
    private float attackRange = 1f;

    /// <summary>
    /// Not serialized; with the default attackRange of 1, the slowdown item starts slow motion 0.55
    /// units before the enemy can begin charging.
    /// </summary>
    private float slowmotionRange = 1.55f;

    [SerializeField]
    private int maxKills = 1;
    /// <summary>
    /// Incremented only by hits in PerformAttack and lowered nowhere in this class, so after
    /// maxKills hits the enemy turns to Fleeing whenever it chases outside an attack.
    /// </summary>
    private int currentKills;

    /// <summary>
    /// Positions laid while chasing; as a stack, the return trip visits them newest first,
    /// retracing the chase path backwards.
    /// </summary>
    private Stack<Vector3> breadcrumbs = new Stack<Vector3>();

    private AggressiveState state;
    private AttackState attackState;
    private Vector3 lastBreadcrumb = Vector3.zero;
    /// <summary>
    /// A new crumb is pushed only after the enemy is more than this far from the last one, e.g. at
    /// chase speed 2 roughly every quarter second.
    /// </summary>
    private float minBreadcrumbDistance = 0.5f;

    private ExclamationBubbleEffect exclamationBubblePlayer;
    private SkullBubbleEffect skullBubbleFemaleGerm;
    private DataManager dataManager;
    private EnemyAnimationHandler animHandler;

    /// <summary>
    /// These subscriptions are made once and kept while the behavior is disabled, which is why
    /// HandleMovedToPoint checks isActiveAndEnabled.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        motor.onMovedToPoint += HandleMovedToPoint;
        enemy.onDeath += HandleDeath;
        animHandler = GetComponent<EnemyAnimationHandler>();
    }

    protected override void Start() {
        base.Start();
        dataManager = Toolbox.FindRequiredComponent<DataManager>();
    }

    /// <summary>
    /// Enemy.SetState calls this on every state change, so the deactivate branch (default music,
    /// stop sound, bubble removal) also runs when switching between two other states, and once from
    /// Enemy.Awake. State, timers and breadcrumbs are not reset here, so a re-activated behavior
    /// resumes from where it was left.
    /// </summary>
    public override void ActivateBehavior(bool active) {
        base.ActivateBehavior(active);
        if (active && motor != null) {
            motor.moveSpeed = chaseSpeed;
        }
        if (active) {
            Toolbox.FindRequiredComponent<MusicManager>().RequestAttack();
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(START_CHASING_EVENT, this.gameObject);
            StartBubbleEffects();
        } else {
            Toolbox.FindRequiredComponent<MusicManager>().RequestDefault();
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(STOP_CHASING_EVENT, this.gameObject);
            StopBubbleEffects();
        }
    }

    /// <summary>
    /// SwitchStateForPlayer returns true only when it moved the enemy to another state, which
    /// disables this component; the rest of the frame is skipped then.
    /// </summary>
    protected override void Update() {
        base.Update();

        if (enemy.SwitchStateForPlayer(sight.closestVisiblePlayer)) {
            return;
        }
        // These are separate ifs, not else-ifs, so a transition made by one step runs the next
        // state's step in the same frame: Idle to Chasing runs DoChasing at once, and losing the
        // player inside DoChasing also runs the first DoInvestigating tick.
        if (state == AggressiveState.Idle) {
            SetState(AggressiveState.Chasing);
        }
        if (state == AggressiveState.Chasing) {
            DoChasing();
        }
        if (state == AggressiveState.Investigating) {
            DoInvestigating();
        }
        if (state == AggressiveState.ReturningToPatrol) {
            DoReturningToPatrol();
        }
    }

    /// <summary>
    /// Entering Chasing lays a crumb at the current spot, so the retraced path finishes where
    /// chasing began; entering ReturningToPatrol starts moving toward the top crumb immediately.
    /// </summary>
    private void SetState(AggressiveState newState) {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] Switching state from {0} to {1}", state, newState);
        }
        state = newState;
        if (state == AggressiveState.Chasing) {
            DropBreadcrumb();
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(PLAYER_SPOTTED_WARNING_EVENT, this.gameObject);
        }
        if (state == AggressiveState.ReturningToPatrol) {
            DoReturningToPatrol();
        }
    }

    private void DoChasing() {
        // Losing sight switches to investigating, stops the motor and turns slow motion off
        // whether or not the slowdown item is held.
        if (sight.closestVisiblePlayer == null) {
            SetState(AggressiveState.Investigating);
            currentInvestigateTime = investigateTime;
            motor.Stop();
            Toolbox.FindRequiredComponent<TimeManager>().DeactivateSlowmotion();
            return;
        }
        // The kill limit is checked only outside an attack, so an attack already charging or
        // recovering plays out first.
        if (attackState == AttackState.NotAttacking && currentKills >= maxKills && sight.closestVisiblePlayer != null) {
            enemy.SetState(Enemy.EnemyState.Fleeing);
            return;
        }
        float distance = Vector3.Distance(transform.position, sight.closestVisiblePlayer.transform.position);
        // The charge starts only from NotAttacking; because the charge block below runs in the
        // same frame, the first deltaTime is counted immediately.
        if (distance < attackRange && attackState == AttackState.NotAttacking) {
            BeginChargingAttack();
        }
        // Charging up for attack
        if (attackState == AttackState.ChargingAttack) {
            // Mathf.Min pins the timer to exactly preAttackChargeUpTime, which makes the equality
            // test reliable; with 0.5 s and frames of about 0.0167 s at 60 fps the attack lands on
            // roughly the 30th frame. The 1.5 s hit and 0.5 s miss recoveries below are timed the
            // same way.
            currentPreAttackChargeUpTime = Mathf.Min(preAttackChargeUpTime, currentPreAttackChargeUpTime + Time.deltaTime);
            if (currentPreAttackChargeUpTime == preAttackChargeUpTime) {
                PerformAttack();
            }
        }
        // Recovering from slash, hit Player
        if (attackState == AttackState.RecoveringFromAttackHit) {
            currentPostAttackHitRecoveryTime = Mathf.Min(postAttackHitRecoveryTime, currentPostAttackHitRecoveryTime + Time.deltaTime);
            if (currentPostAttackHitRecoveryTime == postAttackHitRecoveryTime) {
                RecoverFromAttack();
            }
        }
        // Recovering from slash, missed Player
        if (attackState == AttackState.RecoveringFromAttackMiss) {
            currentPostAttackMissRecoveryTime = Mathf.Min(postAttackMissRecoveryTime, currentPostAttackMissRecoveryTime + Time.deltaTime);
            if (currentPostAttackMissRecoveryTime == postAttackMissRecoveryTime) {
                RecoverFromAttack();
            }
        }
        // Can only move when not attacking
        if (attackState == AttackState.NotAttacking) {
            // Each frame re-targets the player's current position; during charging and recovery
            // the enemy stays where BeginChargingAttack stopped it.
            motor.MoveToPoint(sight.closestVisiblePlayer.transform.position);
        }
        // This distance test also runs during attacks, so a crumb is laid whenever the enemy has
        // drifted far enough from the last one.
        float breadcrumbDistance = Vector3.Distance(transform.position, lastBreadcrumb);
        if (breadcrumbDistance > minBreadcrumbDistance) {
            lastBreadcrumb = transform.position;
            breadcrumbs.Push(lastBreadcrumb);
        }

        // With the slowdown item, time slows while a player is within slowmotionRange (1.55) and
        // resumes once they leave it or are lost from sight.
        if (dataManager.gameProgress.inventory.HasItem<AggressiveSlowdownItem>()) {
            if (distance < slowmotionRange) {
                Toolbox.FindRequiredComponent<TimeManager>().ActivateSlowmotion();
            } else {
                Toolbox.FindRequiredComponent<TimeManager>().DeactivateSlowmotion();
            }
        }
    }

    private void DoInvestigating() {
        if (sight.closestVisiblePlayer != null) {
            SetState(AggressiveState.Chasing);
            return;
        }
        // Clamped at 0 so the countdown reaches exactly zero; reacquiring the player before then
        // returns to Chasing, and the next loss of sight resets the timer.
        currentInvestigateTime = Mathf.Max(0, currentInvestigateTime-Time.deltaTime);
        if (currentInvestigateTime == 0) {
            // SetState heads for the top crumb at once; HandleMovedToPoint pops it on arrival, and
            // DoReturningToPatrol walks the remaining crumbs.
            SetState(AggressiveState.ReturningToPatrol);
        }
    }
    /// <summary>
    /// Runs each frame and re-issues the move to the top crumb; only HandleMovedToPoint pops, so
    /// the target changes when the motor reports arrival.
    /// </summary>
    private void DoReturningToPatrol() {
        if (sight.closestVisiblePlayer != null) {
            SetState(AggressiveState.Chasing);
            return;
        }
        if (breadcrumbs.Count > 0) {
            motor.MoveToPoint(breadcrumbs.Peek());
        }
    }

    /// <summary>
    /// Stops the motor and zeroes the charge timer, starting the Attack animation and charge sound
    /// with the wind-up.
    /// </summary>
    private void BeginChargingAttack() {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] BeginChargingAttack()");
        }
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(ATTACK_CHARGE_EVENT, this.gameObject);
        attackState = AttackState.ChargingAttack;
        animHandler.SetState(EnemyAnimationHandler.EnemyAnimationState.Attack);
        currentPreAttackChargeUpTime = 0;
        motor.Stop();
    }
    /// <summary>
    /// The range is checked again at the end of the charge, so a player who left attackRange or
    /// sight during the wind-up causes a miss.
    /// </summary>
    private void PerformAttack() {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] PerformAttack()");
        }
        if (sight.closestVisiblePlayer != null) {
            float distance = Vector3.Distance(transform.position, sight.closestVisiblePlayer.transform.position);
            if (distance < attackRange) {
                sight.closestVisiblePlayer.Die();
                currentKills++;
                // Reaching maxKills switches the enemy to Fleeing, which disables this behavior,
                // yet the hit recovery below still starts and its state is kept until the behavior
                // runs again.
                if (currentKills >= maxKills) {
                    enemy.SetState(Enemy.EnemyState.Fleeing);
                }
                BeginAttackHitRecovery();
                return;
            }
        }
        BeginAttackMissRecovery();
    }
    private void BeginAttackMissRecovery() {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] BeginAttackMissRecovery()");
        }
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(ATTACK_MISS_EVENT, this.gameObject);
        attackState = AttackState.RecoveringFromAttackMiss;
        currentPostAttackMissRecoveryTime = 0;
    }
    private void BeginAttackHitRecovery() {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] BeginAttackHitRecovery()");
        }
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(ATTACK_HIT_EVENT, this.gameObject);
        attackState = AttackState.RecoveringFromAttackHit;
        currentPostAttackHitRecoveryTime = 0;
    }
    private void RecoverFromAttack() {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] Recovered from attack");
        }
        attackState = AttackState.NotAttacking;
    }

    /// <summary>
    /// Only arrivals during ReturningToPatrol matter: each pops the reached crumb and popping the
    /// last one hands the enemy back to Patrol, e.g. three crumbs need three arrivals.
    /// </summary>
    private void HandleMovedToPoint(Vector3 point) {
        if (!isActiveAndEnabled) {
            return;
        }
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[AggressiveAIBehavior] HandleMovedToPoint({0})", point);
        }
        if (state == AggressiveState.ReturningToPatrol) {
            if (breadcrumbs.Count > 0) {
                breadcrumbs.Pop();
            }
            if (breadcrumbs.Count == 0) {
                enemy.SetState(Enemy.EnemyState.Patrol);
            }
        }
    }

    /// <summary>
    /// Also resets lastBreadcrumb so the distance test in DoChasing measures from this crumb.
    /// </summary>
    private void DropBreadcrumb() {
        lastBreadcrumb = transform.position;
        breadcrumbs.Push(lastBreadcrumb);
    }

    /// <summary>
    /// The skull bubble is spawned once and follows this enemy; the exclamation bubble is spawned
    /// on the first activation with a visible player and moved to the current closest player on
    /// later ones.
    /// </summary>
    private void StartBubbleEffects() {
        if (skullBubbleFemaleGerm == null) {
            skullBubbleFemaleGerm = SkullBubbleEffect.Spawn();
            skullBubbleFemaleGerm.Track(gameObject);
        }
        if (exclamationBubblePlayer == null && sight.closestVisiblePlayer) {
            exclamationBubblePlayer = ExclamationBubbleEffect.Spawn();
            exclamationBubblePlayer.Track(sight.closestVisiblePlayer.gameObject);
        } else if (sight.closestVisiblePlayer) {
            exclamationBubblePlayer.Track(sight.closestVisiblePlayer.gameObject);
        }
    }
    /// <summary>
    /// Used on both deactivation and death; each bubble is told to Die only if its reference tests
    /// true.
    /// </summary>
    private void StopBubbleEffects() {
        if (skullBubbleFemaleGerm) {
            skullBubbleFemaleGerm.Die();
        }
        if (exclamationBubblePlayer) {
            exclamationBubblePlayer.Die();
        }
    }
    private void HandleDeath(BaseCharacter character) {
        StopBubbleEffects();
    }

    /// <summary>
    /// Stack enumeration runs newest to oldest, so the newest crumb is pure red and each older one
    /// is lerped 0.075 (0.15 times minBreadcrumbDistance 0.5) further toward transparent grey, with
    /// lines joining consecutive crumbs; the wire sphere shows attackRange.
    /// </summary>
    private void OnDrawGizmos() {
        if (!this.isActiveAndEnabled) {
            return;
        }
        Color colorA = Color.red;
        Color colorB = new Color(0.5f, 0.5f, 0.5f, 0);
        float gradient = 0.15f * minBreadcrumbDistance;
        int index = 0;
        Vector3 previousLocation = Vector3.zero;
        foreach (Vector3 breadcrumb in breadcrumbs) {
            Gizmos.color = colorA;
            colorA = Color.Lerp(colorA, colorB, gradient);
            Gizmos.DrawSphere(breadcrumb, 0.05f);
            // The first crumb has no predecessor, so lines start from the second.
            if (index > 0) {
                Gizmos.DrawLine(previousLocation, breadcrumb);
            }
            previousLocation = breadcrumb;
            index++;
        }
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);

        if (state == AggressiveState.Chasing && sight.closestVisiblePlayer != null) {
            Gizmos.DrawLine(transform.position, sight.closestVisiblePlayer.transform.position);
        }
    }
}
