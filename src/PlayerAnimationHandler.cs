/*
 * Maps the player's logical animation state onto triggers and a fall bool of an Animator, checking
 * the clip currently playing on layer 0 to decide some transitions. Player calls SetState, and
 * Update advances DoubleJump to Jump and Land to Idle once the Animator reaches the matching
 * clips.
 */
using UnityEngine;

public class PlayerAnimationHandler : MonoBehaviour {
    public enum PlayerAnimationState
    {
        Idle, Jump, DoubleJump, Land, Falling
    }

    readonly bool DEBUG_ENABLED = false;


    private const string ANIM_IDLE = "idle";
    private const string ANIM_JUMPING = "jumping";
    private const string ANIM_DOUBLE_JUMPING = "double jumping";
    private const string ANIM_LANDING = "landing";
    private const string ANIM_FALLING = "falling";


    private const string TRIGGER_JUMP = "jump";
    private const string TRIGGER_DOUBLE_JUMP = "doubleJump";
    private const string TRIGGER_LAND = "land";
    private const string TRIGGER_FALL = "fall";

    /// <summary>
    /// Must be assigned before Awake, because Awake already calls SetState, which reads it.
    /// </summary>
    public Animator anim;
    PlayerAnimationState state;

    void Awake()
    {
        SetState(PlayerAnimationState.Idle);
    }

    public void SetState(PlayerAnimationState newState)
    {
        if (DEBUG_ENABLED)
            Debug.LogFormat("[PlayerAnimationState] Switching state from {0} to {1}", state, newState);

        state = newState;

        // Sampled before any trigger is set, so the checks below see the clip that was playing
        // when the call arrived.
        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);

        if (state == PlayerAnimationState.Jump)
        {
            anim.SetTrigger(TRIGGER_JUMP);
        }

        if (state == PlayerAnimationState.DoubleJump)
        {
            anim.SetTrigger(TRIGGER_DOUBLE_JUMP);
        }

        if (state == PlayerAnimationState.Land)
        {
            anim.SetTrigger(TRIGGER_LAND);
            // The fall parameter is a bool, not a trigger, and is cleared on every landing.
            anim.SetBool(TRIGGER_FALL, false);
        }

        // Idle requested during the jumping clip becomes Land through a recursive call, which
        // fires the land trigger.
        if (state == PlayerAnimationState.Idle && animState.IsName(ANIM_JUMPING))
        {
            SetState(PlayerAnimationState.Land);
        }

        // Falling sets the bool only while the jumping clip plays; in any other clip the state
        // changes without affecting the Animator.
        if (state == PlayerAnimationState.Falling && animState.IsName(ANIM_JUMPING))
        {
            anim.SetBool(TRIGGER_FALL, true);
        }
    }

	void Update ()
    {
        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);

        // A double jump reverts to Jump once the Animator is in the jumping clip, without setting
        // the jump trigger again; Land becomes Idle once idle is reached.
        if (state == PlayerAnimationState.DoubleJump && animState.IsName(ANIM_JUMPING))
        {
            state = PlayerAnimationState.Jump;
        }

        if(state == PlayerAnimationState.Land && animState.IsName(ANIM_IDLE))
        {
            SetState(PlayerAnimationState.Idle);
        }
	}

}
