using System;
using UnityEngine;

/// <summary>
/// Holds information about a particular level's progress.
/// NOTE: One of these objects are serialized for each level.
/// </summary>
[Serializable]
public class LevelProgress {

    private const int STARS_MAX = 3;

    public bool completed; // Whether the level has been completed
    public int stars; // Number of stars earned (NOTE: The star count we use here will be calculated by comparing against AllLevelStats (each level has their specified 'target' stats))
    public int completionTime; // Time in seconds it took to complete the level
    public int playersSpawned; // Number of player clusters that spawned
    public int playersDied; // Number of players clusters that died during the level
    public int coins; // Amount of coins collected in the level

    public int gameSceneIndex = -1; // Required for storing progress for the right level.

    /// <summary>
    /// Can go negative if more die than spawned.
    /// </summary>
    public int playersSurvived { get { return playersSpawned - playersDied; } }
    /// <summary>
    /// The score is zero when either no players survived or no coins were collected. Example: 3
    /// survivors with 4 coins gives 1200.
    /// </summary>
    public int score { get { return playersSurvived * coins * 100; } }

    /// <summary>
    /// Merges the best from the other LevelProgress.
    /// </summary>
    /// <param name="other">The other LevelProgress to merge with.</param>
    public void MergeBest(LevelProgress other) {
        // Only progress for the same level can be merged; on a mismatch it logs and leaves this
        // one unchanged.
        if (gameSceneIndex != other.gameSceneIndex) {
            Debug.LogErrorFormat("[LevelProgress] Merge() - Error trying to merge two LevelProgress' with different game scene indexes!");
            return;
        }

        // Completed: Only if other is completed
        // CompletionTime: Set to lowest from this/other; a level never completed holds 0, so it
        // takes the other's time
        if (other.completed) {
            completionTime = completed ? Mathf.Min(completionTime, other.completionTime) : other.completionTime;
            completed = true;
        }

        // PlayersSurvived: Set to other if survived more players
        if (other.playersSurvived > playersSurvived) {
            playersSpawned = other.playersSpawned;
            playersDied = other.playersDied;
        }

        // Stars: Set to highest from this/other
        stars = Mathf.Max(stars, other.stars);

        // Coins: Set to highest from this/other
        coins = Mathf.Max(coins, other.coins);
    }

    /// <summary>
    /// One star each for completing, for meeting the survivor target and for the coin target. A
    /// target of 0 is always met.
    /// </summary>
    public int CalculateStars(AllLevelStats.LevelStats levelStats) {
        int stars = 0;
        if (completed)
            stars += 1;
        if (playersSurvived >= levelStats.targetGermCount)
            stars += 1;
        if (coins >= levelStats.targetCoinCount)
            stars += 1;
        return stars;
    }

    public override string ToString() {
        string levelName = string.Format("Level {0}", gameSceneIndex);
        string completedStr = completed ? "Completed" : "Not Completed";
        string starsStr = string.Format("Stars: {0}/{1}", stars, STARS_MAX);
        // completionTime is in seconds; for example, 75 shows as 00:01:15.
        string timespanStr = string.Format("Completion time: {0}", new TimeSpan(0, 0, completionTime).ToString());
        string playersStr = string.Format("Players: {0}/{1} survived", playersSurvived, playersSpawned);
        string coinsStr = string.Format("Coins: {0}", coins);

        // Show stats if level completed
        if (completed)
            return string.Format("[LevelProgress: {0}, {1}, {2}, {3}, {4}, {5}]", levelName, completedStr, starsStr, timespanStr, playersStr, coinsStr);

        // Otherwise only show level being uncompleted
        return string.Format("[LevelProgress: {0}, {1}]", levelName, completedStr);

    }
}
