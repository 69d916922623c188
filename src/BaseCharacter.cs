using UnityEngine;

[RequireComponent(typeof(CharacterMotor2D))]
public abstract class BaseCharacter : MonoBehaviour
{
    /// <summary>
    /// A reference to this BaseCharacter's CharacterMotor2D.
    /// </summary>
    public CharacterMotor2D motor { get; private set; }
    /// <summary>
    /// Subscribers run before the object is destroyed, so they can still read it.
    /// </summary>
    public System.Action<BaseCharacter> onDeath;

    public Rigidbody2D rb;
    public SmallHeartsEffect smallHeartsEffect;

    protected virtual void Awake()
    {
        // Get References
        {
            motor = GetComponent<CharacterMotor2D>();
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Performs whatever actions are needed to make this BaseCharacter die.
    /// </summary>
    public virtual void Die()
    {
        // Invoked on a copy so that no subscriber can trigger a null call while the delegate is
        // read.
        if (onDeath != null)
            onDeath(this);

        Destroy(gameObject);
    }
}
