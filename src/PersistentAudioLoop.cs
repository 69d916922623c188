/*
 * Starts and stops a looping sound by sending separate start and stop events on this GameObject,
 * automatically at Start and on destruction unless the flags are cleared, or on demand through
 * StartLoop and StopLoop.
 */
using UnityEngine;

public class PersistentAudioLoop : MonoBehaviour
{
    public string startEvent;
    public string stopEvent;

    public bool autoStart = true;
    public bool autoStop = true;

    void Start()
    {
        if( autoStart )
        {
            StartLoop();
        }
    }

    void OnDestroy()
    {
        if( autoStop )
        {
            StopLoop();
        }
    }

    public void StartLoop()
    {
        AudioManager audioManager = Toolbox.FindRequiredComponent<AudioManager>();
        // The manager is looked up on every call, and the event is skipped if the lookup yields
        // nothing.
        if( audioManager )
        {
            audioManager.TriggerEvent( startEvent, gameObject ); 
        }
    }

    public void StopLoop()
    {
        AudioManager audioManager = Toolbox.FindRequiredComponent<AudioManager>();
        if( audioManager )
        {
            audioManager.TriggerEvent( stopEvent, gameObject );
        }
    }
}
