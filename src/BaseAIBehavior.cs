/*
 * Shared base for the enemy behaviors: it caches the Enemy, the motor and a Sight found in
 * children, and ActivateBehavior sets the enabled flag so Update runs only for the active
 * behavior.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
[RequireComponent(typeof(CharacterMotor2D))]
public abstract class BaseAIBehavior : MonoBehaviour {
    protected Enemy enemy;
    protected Sight sight;
    protected CharacterMotor2D motor;

    protected virtual void Awake() {
        enemy = GetComponent<Enemy>();
        sight = GetComponentInChildren<Sight>();
        motor = GetComponent<CharacterMotor2D>();
    }

    protected virtual void Start() {
    }

    // Update is called once per frame
    protected virtual void Update() {
        
    }

    /// <summary>
    /// Missing references are fetched here because Enemy.Awake may call this before this
    /// component's own Awake has run.
    /// </summary>
    public virtual void ActivateBehavior(bool active) {
        this.enabled = active;
        if (enemy == null) {
            enemy = GetComponent<Enemy>();
        }
        if (sight == null) {
            sight = GetComponentInChildren<Sight>();
        }
        if (motor == null) {
            motor = GetComponent<CharacterMotor2D>();
        }
    }
}
