using System;
using UnityEngine;

/// <summary>
/// Hands events, switches, states, RTPCs and triggers to the sound engine; MusicManager, on the
/// same object, learns from onTriggerEvent when the music starts or stops.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string EVENT_MARKET_BUY_SUCCESS = "Play_Market_Buy_Success";
    private const string EVENT_GENERIC_UI_FAILURE = "Play_Generic_UI_Failure";

    public Action<string, GameObject> onTriggerEvent;

    /// <summary>
    /// Posted on this object, which stays when levels load.
    /// </summary>
    public void TriggerEvent(string eventName)
    {
        TriggerEvent(eventName, gameObject);
    }

    public void TriggerEvent(string eventName, GameObject emitter)
    {
        AkSoundEngine.PostEvent(eventName, emitter);
        if (onTriggerEvent != null)
            onTriggerEvent(eventName, emitter);
    }

    public void SetSwitch(string switchGroup, string switchValue, GameObject emitter)
    {
        AkSoundEngine.SetSwitch(switchGroup, switchValue, emitter);
    }

    public void SetState(string stateGroup, string state)
    {
        AkSoundEngine.SetState(stateGroup, state);
    }

    public void SetRTPC(string rtpcName, float value, GameObject emitter)
    {
        AkSoundEngine.SetRTPCValue(rtpcName, value, emitter);
    }

    public void SetGlobalRTPC(string rtpcName, float value)
    {
        AkSoundEngine.SetRTPCValue(rtpcName, value);
    }

    public void PostTrigger(string trigger)
    {
        AkSoundEngine.PostTrigger(trigger, gameObject);
    }

    public void TriggerMarketBuySuccess()
    {
        TriggerEvent(EVENT_MARKET_BUY_SUCCESS);
    }

    public void TriggerGenericUIFailure()
    {
        TriggerEvent(EVENT_GENERIC_UI_FAILURE);
    }
}
