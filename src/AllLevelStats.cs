using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scriptable object for storing 'static' level information.
/// The static information contained here is used to to save/server level stats.
/// </summary>
public class AllLevelStats : ScriptableObject {

    private readonly bool DEBUG_ENABLED = false;

    /// <summary>
    /// Directory path for where we save/load the AllLevelStats to/from Unit's Resources directory.
    /// </summary>
    private const string LOAD_PATH = "AllLevelStats";

    [Serializable]
    public class LevelStats {
        public int gameSceneIndex;
        public int targetGermCount;
        public int targetCoinCount;
    }

    /// <summary>
    /// A List of all LevelStats objects - one per level.
    /// Can be accessed by other scripts (as long as this is a ScriptableObject).
    /// </summary>
    public List<LevelStats> allLevelStats = new List<LevelStats>();

    /// <summary>
    /// Also do static initializing here, if any.
    /// </summary>
    void OnEnable() {
        if (DEBUG_ENABLED) Debug.LogFormat("[AllLevelStats] OnEnable() - Application.isPlaying: {0}", Application.isPlaying);

        InitializeAllLevelStats();
    }

    private void InitializeAllLevelStats() {
        // Add in all levels
        for (int i = -1; i < GameController.GAME_SCENE_COUNT; i++) {
            if( allLevelStats.Exists(ls => ls.gameSceneIndex == i) == false ) {
                LevelStats newLevelStats = new LevelStats() { gameSceneIndex = i, targetGermCount = 0, targetCoinCount = 0 };
                allLevelStats.Add(newLevelStats);
                if (DEBUG_ENABLED) Debug.LogFormat("[AllLevelStats] Adding new LevelStats entry: {0}", newLevelStats);
            }
        }

        // Remove excessive progress entries
        for (int i = 0; i < allLevelStats.Count; i++) {
            int gameSceneIndex = allLevelStats[i].gameSceneIndex;
            bool isTutorialScene = GameController.IsTutorialScene(gameSceneIndex);
            bool isGameScene = GameController.IsGameScene(gameSceneIndex);
            if ( isGameScene == false && isTutorialScene == false) {
                Debug.LogWarningFormat("[AllLevelStats] Removing invalid LevelStats entry (unknown game scene index): {0}", allLevelStats[i]);
                allLevelStats.RemoveAt(i);
                i--; // avoid skipping over entry after the removed one
            }
        }
    }

    /// <summary>
    /// Loads the static AllLevelStats asset in the project.
    /// It is searched for in Resources directory under "AllLevelStats"
    /// </summary>
    public static AllLevelStats Load() {
        // The asset must sit directly under a Resources folder with this name; if it is missing
        // the method logs and returns null.
        AllLevelStats allLevelStats = Resources.Load<AllLevelStats>(LOAD_PATH);
        if (allLevelStats == null) Debug.LogErrorFormat("[LevelStats] Load() - Cannot find any LevelStats ScriptableObjects in project! (path = '{0}')", LOAD_PATH);
        return allLevelStats;
    }
}
