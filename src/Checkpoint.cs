/*
 * Marks a respawn point. When a Player enters its collider, it plays the open animation and
 * registers itself with CheckpointManager. It then shows its child animator object, removes that
 * object a second later, and disables its own collider so it fires once. Respawn later
 * instantiates numbersOfBlobs copies of playerPrefab at spawnPoint.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public bool isDefaultCheckpoint { get; set; }
    public Transform spawnPoint;
    public GameObject playerPrefab;
    private Collider2D ownCollider;
    private Animator anim;
    private Animator childAnim;
    [Range(1,25)]
    public int numbersOfBlobs =1;

    private const string TRIGGER_CHECKPOINT = "CheckpointStinger";

    void Awake ()
    {
        ownCollider = GetComponentInChildren<Collider2D>();
        // Disabled here and enabled again in Start, so no trigger contact is reported between the
        // two calls.
        ownCollider.enabled = false;
        anim = GetComponent<Animator>();

        // childAnim ends as the last animator found in the children other than the root one, and
        // stays null if there is none.
        var animators = GetComponentsInChildren<Animator>();

        foreach (var animator in animators)
        {
            if (animator != anim)
            {
                childAnim = animator;
            }
        }
    }

    void Start()
    {
        ownCollider.enabled = true;
        if (childAnim)
            childAnim.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        var player = col.GetComponentInChildren<Player>();
        if (player != null)
        {
            // Only a non-default checkpoint plays the stinger.
            if (!isDefaultCheckpoint)
            Toolbox.FindRequiredComponent<AudioManager>().PostTrigger(TRIGGER_CHECKPOINT);
            anim.SetTrigger("OpenTrigger");
            Toolbox.FindRequiredComponent<CheckpointManager>().SetActiveCheckpoint(this);
            ownCollider.enabled = false;
            if (childAnim)
            {
                var child = childAnim.gameObject.GetComponent<SpriteRenderer>();

                if (child)
                {
                    child.enabled = true;
                }

                childAnim.SetTrigger("COLLECTED");
                childAnim.gameObject.SetActive(true);
                // The collected child object is removed one second after it is shown.
                Destroy (childAnim.gameObject, 1);
            }
        }
    }

    public void Respawn ()
    {
        // Each pass spawns one blob at the same position, with numbersOfBlobs between 1 and 25 in
        // the inspector.
        for (int i = 0; i < numbersOfBlobs; i++)
        {
            Instantiate(playerPrefab, spawnPoint.position, playerPrefab.transform.rotation);
        }    
    }
}
