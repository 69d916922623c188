// Stand-in for the sound engine that AudioManager posts to: it keeps no sound and logs each call.
using UnityEngine;

public static class AkSoundEngine
{
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        Debug.LogFormat("[AkSoundEngine] PostEvent({0}, {1})", eventName, gameObject ? gameObject.name : "null");
        return 1;
    }

    public static void SetSwitch(string switchGroup, string switchState, GameObject gameObject)
    {
        Debug.LogFormat("[AkSoundEngine] SetSwitch({0}, {1}, {2})", switchGroup, switchState, gameObject ? gameObject.name : "null");
    }

    public static void SetState(string stateGroup, string state)
    {
        Debug.LogFormat("[AkSoundEngine] SetState({0}, {1})", stateGroup, state);
    }

    public static void SetRTPCValue(string rtpcName, float value, GameObject gameObject)
    {
        Debug.LogFormat("[AkSoundEngine] SetRTPCValue({0}, {1}, {2})", rtpcName, value, gameObject ? gameObject.name : "null");
    }

    public static void SetRTPCValue(string rtpcName, float value)
    {
        Debug.LogFormat("[AkSoundEngine] SetRTPCValue({0}, {1})", rtpcName, value);
    }

    public static void PostTrigger(string trigger, GameObject gameObject)
    {
        Debug.LogFormat("[AkSoundEngine] PostTrigger({0}, {1})", trigger, gameObject ? gameObject.name : "null");
    }
}
