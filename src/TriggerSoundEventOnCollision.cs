/*
 * Fires the inherited sound event when an object with the configured tag touches this object's
 * collider.
 */
using UnityEngine;

[RequireComponent( typeof( Collider ) )]
public class TriggerSoundEventOnCollision : BaseSoundTrigger
{
    private Collider col;

    [SerializeField] private string triggerOnlyForTag = "Player";

    protected override void Awake()
    {
        base.Awake();

        col = GetComponent<Collider>();
        // The collider is set to trigger mode here, so contacts reach OnTriggerEnter rather than
        // OnCollisionEnter.
        col.isTrigger = true;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected void OnTriggerEnter( Collider other )
    {
        if( other.gameObject.tag == triggerOnlyForTag )
        {
            Trigger();
        }
    }

    protected void OnCollisionEnter( Collision collision )
    {
        if( collision.gameObject.tag == triggerOnlyForTag )
        {
            Trigger();
        }
    }
}
