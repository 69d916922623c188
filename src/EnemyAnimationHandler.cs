/*
 * Translates a three-value state into Animator triggers on the assigned anim; SetState fires the
 * matching trigger on every call, even when the state is unchanged, and Awake starts at Idle.
 */
using UnityEngine;

public class EnemyAnimationHandler : MonoBehaviour {
    public enum EnemyAnimationState { Idle, Aggressive, Attack }

    private const string TRIGGER_AGGRESSIVE = "aggressive";
    private const string TRIGGER_IDLE = "idle";
    private const string TRIGGER_ATTACK = "attack";
    private readonly bool DEBUG_ENABLED = false;

    public Animator anim;
    private EnemyAnimationState state;

    /// <summary>
    /// Awake fires the idle trigger, so anim must already be assigned in the inspector.
    /// </summary>
    void Awake() {
        SetState(EnemyAnimationState.Idle);
    }

    public void SetState(EnemyAnimationState newState) {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[EnemyAnimationState] Switching state from {0} to {1}", state, newState);
        }
        state = newState;
        if (state == EnemyAnimationState.Idle) {
            anim.SetTrigger(TRIGGER_IDLE);
        }
        if (state == EnemyAnimationState.Attack) {
            anim.SetTrigger(TRIGGER_ATTACK);
        }
        if (state == EnemyAnimationState.Aggressive) {
            anim.SetTrigger(TRIGGER_AGGRESSIVE);
        }
    }
}
