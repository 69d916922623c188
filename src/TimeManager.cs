/*
 * Drives Time.timeScale through a small state machine. ActivateSlowmotion starts a short tween
 * down to slowmotionTimeScale, DeactivateSlowmotion starts a longer tween back to normal, and
 * Update advances whichever tween is running until it settles in Slowmotion or Realtime. Each
 * tween step goes through SetTimeScale, which also rescales the physics step, sets an audio
 * parameter and moves the camera's minimum distance. Pausing stores the current state so that
 * ResumeGame can return to it.
 */
using UnityEngine;
using System.Linq;

public class TimeManager : MonoBehaviour 
{
    private enum TimeState
    {
        Realtime, SlowingDown, Slowmotion, SpeedingUp, Paused
    }
    
    private readonly bool DEBUG_ENABLED = false;
    
    private const string RTPC_SLOWMOTION = "SlowMotion";

    [SerializeField]
    private float slowmotionTimeScale = 0.25f;
    private float normalTimeScale = 1.0F;
    private float tweenUpTime = 0.35F;
    private float tweenDownTime = 0.15F;
    
    private TimeState state = TimeState.Realtime;
    private float currentTweenTime = 0.0F;
    
    /// <summary>
    /// Only meaningful while state is Paused.
    /// </summary>
    private TimeState beforePausedState;

    private void Update()
    {
        // Paused is included so the tween clock stays frozen.
        if (state == TimeState.Realtime || state == TimeState.Slowmotion || state == TimeState.Paused) return;
        // Time.deltaTime is scaled, so the tweens run on game time. Clamping at zero lets the end
        // checks in the tween steps become true.
        currentTweenTime = Mathf.Max(0F, currentTweenTime - Time.deltaTime);
        if (state == TimeState.SlowingDown) DoSlowingDown();
        if (state == TimeState.SpeedingUp) DoSpeedingUp();
    }
    
    public void PauseGame()
    {
        if (state != TimeState.Paused)
        {
            beforePausedState = state;
            // Pause and resume write Time.timeScale directly, so fixedDeltaTime, the audio
            // parameter and the camera distance keep their last values.
            Time.timeScale = 0f;
            state = TimeState.Paused;
        }
    }
    
    public void ResumeGame()
    {
        if (state == TimeState.Paused)
        {
            state = beforePausedState;
            // A tween sets its own scale on the next Update; slow motion gets its scale back.
            Time.timeScale = state == TimeState.Slowmotion ? slowmotionTimeScale : normalTimeScale;
        }
    }

    private void SetState(TimeState newState)
    {
        if (DEBUG_ENABLED) Debug.LogFormat("[TimeManager] Switching state from {0} to {1}", state, newState);
        state = newState;
    }
    
    public void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        // Scaling the step with the time scale keeps physics at about 50 steps per real second; at
        // 0.25 the step is 0.005.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
        
        float mixerVolume = Mathf.Clamp(Time.timeScale, 0f, 1f);
    
        Toolbox.FindRequiredComponent<AudioManager>().SetGlobalRTPC(RTPC_SLOWMOTION, mixerVolume);
        AdvancedCamera camera = Toolbox.FindComponent<AdvancedCamera>();
        if (camera)
        {
            // Mathf.Lerp clamps its factor, so a scale of 1 or more gives 8, and 0.25 gives 2 + 6
            // × 0.25 = 3.5.
            camera.cameraMinDistance = Mathf.Lerp(2f, 8f, Time.timeScale);
        }
    }
    
    public float GetTimeScale()
    {
        return Time.timeScale;
    }
    
    public void ActivateSlowmotion()
    {
        // Calls during a tween or while paused are ignored, so slow motion can only start from
        // Realtime.
        if (state != TimeState.Realtime) return;
        if (DEBUG_ENABLED) Debug.LogFormat("[TimeManager] ActivateSlowmotion - Approved");
        SetState(TimeState.SlowingDown);
        currentTweenTime = tweenDownTime;
    }
    
    public void DeactivateSlowmotion()
    {
        DeactivateSlowmotion(false);
    }
    
    /// <summary>
    /// Passing true starts speeding up from any state, not just Slowmotion.
    /// </summary>
    public void DeactivateSlowmotion(bool ignoreConditions)
    {
        if (!ignoreConditions)
        {
            if (state != TimeState.Slowmotion) return;
        }
        if (DEBUG_ENABLED) Debug.LogFormat("[TimeManager] DeactivateSlowmotion - Approved");
        SetState(TimeState.SpeedingUp);
        currentTweenTime = tweenUpTime;
    }
    
    private void DoSlowingDown()
    {
        // The ratio falls from 1 to 0 as time runs out, moving the scale from normal down to slow;
        // halfway through (0.075 left) it is 0.625.
        float ratio = currentTweenTime / tweenDownTime;
        SetTimeScale(Mathf.Lerp(slowmotionTimeScale, normalTimeScale , ratio));
        if (currentTweenTime == 0F)
        {
            SetState(TimeState.Slowmotion);
        }
    }

    private void DoSpeedingUp()
    {
        float ratio = currentTweenTime / tweenUpTime;
        // The ratio falls from 1 to 0, moving the scale from slow back up to normal; halfway
        // through it is also 0.625.
        SetTimeScale(Mathf.Lerp(normalTimeScale, slowmotionTimeScale, ratio));
        if (currentTweenTime == 0F)
        {
            SetState(TimeState.Realtime);
        }
    }
}
