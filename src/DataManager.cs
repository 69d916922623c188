using UnityEngine;

/// <summary>
/// Holds the saved GameProgress on the core object and gives the per-level progress and stats.
/// </summary>
public class DataManager : MonoBehaviour
{
    public GameProgress gameProgress { get; private set; }

    void Awake()
    {
        gameProgress = GameProgress.Load();
    }

    public void SaveGameProgress()
    {
        gameProgress.Save();
    }

    public LevelProgress GetLevelProgressForGameScene(int gameSceneIndex)
    {
        return gameProgress.allLevelProgress.Find(lp => lp.gameSceneIndex == gameSceneIndex);
    }

    public AllLevelStats.LevelStats GetLevelStatsForGameScene(int gameSceneIndex)
    {
        return AllLevelStats.Load().allLevelStats.Find(ls => ls.gameSceneIndex == gameSceneIndex);
    }
}
