using UnityEngine;

// Require Canvas since most childs will be a Canvas
[RequireComponent(typeof(Canvas))]
public class BaseCanvas : MonoBehaviour
{
    private const string EVENT_SWOOSH = "Play_Swoosh";

    /// <summary>
    /// Whether the canvas should show; UpdateVisibility turns the GameObject on or off to match.
    /// </summary>
    public bool visible { get; private set; } // Visible every frame

    [SerializeField]
    protected bool visibleInitially;

    protected Canvas canvas; // Reference to the canvas component. Can be left null if child class does not need it
    [SerializeField]
    protected bool playSwooshSoundOnShow = true;

    protected virtual void Awake()
    {
        // Not visible until Start()
        visible = false;
    }

    protected virtual void Start()
    {
        if (visibleInitially)
        {
            // The initial show is silent; the swoosh setting is restored afterwards for later
            // calls.
            var playSound = playSwooshSoundOnShow;
            playSwooshSoundOnShow = false;
            Show();
            playSwooshSoundOnShow = playSound;
        }
        else
        {
            Hide();
        }
    }

    protected virtual void Update()
    {
    }
        
    public virtual void Show()
    {
        visible = true;
        UpdateVisibility();

        if (playSwooshSoundOnShow)
        {
            Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_SWOOSH);
        }

        // Called on every Show; it assumes a LanguageManager exists.
        Toolbox.FindRequiredComponent<LanguageManager>().HackFixLocalizationInitialization();
    }

    public virtual void Hide()
    {
        visible = false;

        UpdateVisibility();
    }

    protected virtual void UpdateVisibility()
    {
        // The check skips objects that are already destroyed, for example during scene teardown.
        if (gameObject)
        {
            gameObject.SetActive(visible);
        }
    }
}
