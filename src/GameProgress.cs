using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the entire progress of all levels + player inventory.
/// NOTE: This class is what saves the progress to file.
/// </summary>
[Serializable]
public class GameProgress {

    private static readonly bool DEBUG_ENABLED = true;
    private const string KEY = "game_progress"; // the player prefs key for saving/loading
    /// <summary>
    /// version is saved together with the data, so saved progress records which layout it was
    /// written with.
    /// </summary>
    private const int PROGRESS_VERSION = 1; // increment this when the GameProgress changes

    /// <summary>
    /// Loads (creates if empty) the GameProgress object.
    /// </summary>
    /// <returns></returns>
    public static GameProgress Load() {
        if (DEBUG_ENABLED) Debug.LogFormat("[GameProgress] Load()");
        GameProgress gameProgress = PlayerPrefsSerializer.Load<GameProgress>(KEY);
        // When nothing is saved or loading gives null, a new fresh progress is returned but not
        // saved yet.
        if (gameProgress == null) gameProgress = new GameProgress();
        return gameProgress;
    }

    /// <summary>
    /// Saves the "this" GameProgress object.
    /// </summary>
    /// <returns></returns>
    public bool Save() {
        if (DEBUG_ENABLED) Debug.LogFormat("[GameProgress] Save()");
        return PlayerPrefsSerializer.Save(KEY, this);
    }

    public int version = PROGRESS_VERSION;
    public List<LevelProgress> allLevelProgress;
    public bool firstTimeLaunchingApplication = true;
    public bool firstTimePlaying = true;
    public PlayerInventory inventory = new PlayerInventory();

    /// <summary>
    /// There are 7 colour slots; each starts as null, which means locked.
    /// </summary>
    public PlayerSkinColor[] colorsUnlocked = new PlayerSkinColor[7];

    public GameProgress() {
        // Initialize all levels progress objects
        // NOTE: If we add in amount of game scenes, we need to add in new Progress objects
        allLevelProgress = new List<LevelProgress>(GameController.GAME_SCENE_COUNT);

        // One entry per scene index from -1 up to GAME_SCENE_COUNT-1, so the list holds
        // GAME_SCENE_COUNT+1 entries.
        for (int i = -1; i < GameController.GAME_SCENE_COUNT; i++) {
            LevelProgress levelProgress = new LevelProgress() { gameSceneIndex = i };
            allLevelProgress.Add(levelProgress);
        }
    }

    /// <summary>
    /// colorIndex must be in 0..6. A colour already unlocked is never overwritten.
    /// </summary>
    public void AddColor(int colorIndex, Color newColor)
    {
        if (colorsUnlocked[colorIndex] == null)
            colorsUnlocked[colorIndex] = (PlayerSkinColor)newColor;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(string.Format("[GameProgress: v{0}] FirstTimeLaunchingApplication: {1}. FirstTimePlaying: {2}. Level Progress:",
            version, firstTimeLaunchingApplication, firstTimePlaying));
        foreach (LevelProgress levelProgress in allLevelProgress) {
            sb.AppendLine(levelProgress.ToString());
        }
        return sb.ToString();
    }
}
