/*
 * Sends one named audio event through the AudioManager found in Awake, using this GameObject as
 * the source; subclasses choose when to call Trigger and can override CanPlay to veto it.
 */
using UnityEngine;

public abstract class BaseSoundTrigger : MonoBehaviour
{
    [Tooltip( "The Wwise event name to trigger." )]
    [SerializeField] protected string eventName = string.Empty;

    private AudioManager audioManager;

    /// <summary>
    /// Subclasses that override Awake must call base.Awake, or Trigger has no manager to use.
    /// </summary>
    protected virtual void Awake()
    {
        audioManager = Toolbox.FindRequiredComponent<AudioManager>();
    }

    protected virtual void Start()
    {
    }

    public void Trigger()
    {
        Trigger( false );
    }

    public void Trigger( bool ignoreConditions )
    {
        if( ignoreConditions || CanPlay() )
        {
            audioManager.TriggerEvent( eventName, gameObject );
        }
    }

    public virtual bool CanPlay()
    {
        return true;
    }
}
