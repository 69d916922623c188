/*
 * Fires the inherited sound event once, a set number of seconds after Start, by waiting in a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class TriggerSoundEventOnStart : BaseSoundTrigger
{
    [SerializeField]
    [Tooltip( "The amount of seconds to wait before triggering the event. Minimum value is 0." )]
    private float delay;

    protected override void Awake()
    {
        base.Awake();

        // Negative inspector values are raised to zero, so a delay of -2 becomes 0.
        delay = Mathf.Max( 0.0f, delay );
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine( DelayCoroutine() );
    }

    IEnumerator DelayCoroutine()
    {
        yield return new WaitForSeconds( delay );

        Trigger();
    }
}
