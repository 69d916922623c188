/*
 * Ends a level. The zone's suction sound runs from Start until the zone is destroyed, and the
 * first successful Trigger calls Win. Win plays the suck-in sound and the level-complete stinger,
 * hides the blob tracking UI, makes every Player and its cluster kinematic, and stops their
 * movement sound. It then builds a LevelProgress, shows it against the saved one, and adds only
 * the coin gain to the inventory.
 */
using UnityEngine;

public class WinZone : BaseZone
{
    private static readonly bool DEBUG_ENABLED = true;

    private const string EVENT_START_SUCTION = "Play_Shell_Suction";
    private const string EVENT_STOP_SUCTION = "Stop_Shell_Suction";
    private const string EVENT_SUCK_IN = "Play_SuckPlant_SuckIn";

    [Range( 0, 10 )]
    public float quitDelay = 5;

    void Start()
    {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_START_SUCTION, gameObject);
    }

    void OnDestroy()
    {
        var audioManager = Toolbox.FindRequiredComponent<AudioManager>();
        // The stop event is sent only if an AudioManager is still found.
        if (audioManager)
        {
            audioManager.TriggerEvent(EVENT_STOP_SUCTION, gameObject);
        }
    }

    public override bool Trigger()
    {
        // The base rules decide repeats, so with canTriggerMultipleTimes off, later calls return
        // false and skip Win.
        var success = base.Trigger();
        if (success)
        {
            Win();
        }

        return success;
    }

    private void Win()
    {
        if (DEBUG_ENABLED)
        {
            Debug.LogFormat("[WinZone] Win()");
        }

        // AudioManager will be destroyed along with other core persistent components when the next level is loaded, so
        // make sure the sound is played on a GameObject that won't be destroyed.
        Toolbox.FindRequiredComponent<AudioManager>().TriggerEvent(EVENT_SUCK_IN, gameObject);

        // Play level complete stinger
        Toolbox.FindRequiredComponent<MusicManager>().TriggerStingerLevelComplete();
        
        var blobUI = Toolbox.FindComponent<BlobTrackingUI>();
        if (blobUI)
        {
            blobUI.gameObject.SetActive(false);
        }

        var players = GameObject.FindObjectsOfType<Player>();
        foreach (var p in players)
        {
            // Kinematic bodies stop responding to forces, and StickyObject also drops them from
            // its pull list.
            p.rb.isKinematic = true;

            if (p.cluster)
            {
                p.cluster.rb.isKinematic = true;
            }

            p.StopMovementSound();
        }

        UpdateGameProgress();
    }

    private void UpdateGameProgress()
    {
        var dataManager = Toolbox.FindRequiredComponent<DataManager>();
        
        // The converted scene index is the key for the saved progress read below.
        var gameSceneIndex = GameController.GlobalToGameSceneIndex(Application.loadedLevel);

        // Save progress made
        var newProgress = CreateCurrentGameProgress();

        // Show UI
        var winRapport = Toolbox.FindRequiredComponent<WinRapportCanvas>();
        winRapport.Show();

        // The stored progress is read for the same scene index that the new progress uses.
        var oldProgress = dataManager.GetLevelProgressForGameScene(gameSceneIndex);
        winRapport.ShowProgressRapport(newProgress, oldProgress);


        // Update inventory
        var coinsChange = newProgress.coins - oldProgress.coins;
        if (coinsChange > 0)
        {
            dataManager.gameProgress.inventory.AddCoins(coinsChange);
        }
    }

    private LevelProgress CreateCurrentGameProgress()
    {
        // completionTime is whole seconds since the level loaded, rounded down, so 83.9 becomes
        // 83.
        var levelProgress = new LevelProgress
        {
            coins = Toolbox.FindRequiredComponent<PointManager>().points,
            completed = true,
            completionTime = Mathf.FloorToInt (Time.timeSinceLevelLoad),
            gameSceneIndex = GameController.GlobalToGameSceneIndex(Application.loadedLevel),
            playersDied = Toolbox.FindRequiredComponent<PlayerManager>().playersDied,
            playersSpawned = Toolbox.FindRequiredComponent<PlayerManager>().playersSpawned
        };

        var dataManager = Toolbox.FindRequiredComponent<DataManager>();
        // Stars are computed from this scene's stats, so the stats and the progress must share
        // gameSceneIndex.
        var levelStats = dataManager.GetLevelStatsForGameScene(levelProgress.gameSceneIndex);

        // Update stars progress with the newly defined progress
        levelProgress.stars = levelProgress.CalculateStars(levelStats);

        return levelProgress;
    }
}
