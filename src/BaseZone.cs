/*
 * Gates zone activation: Trigger returns true the first time, and later only when
 * canTriggerMultipleTimes is set.
 */
using UnityEngine;

public abstract class BaseZone : MonoBehaviour
{

    [SerializeField]
    protected bool canTriggerMultipleTimes;
    public bool hasTriggered { get; protected set; }

    public virtual bool Trigger()
    {
        if (hasTriggered && !canTriggerMultipleTimes)
            return false;

        hasTriggered = true;

        return true;
    }
}
