/*
 * Tests saved progress: GameProgress surviving a restart through PlayerPrefs, fresh progress on
 * unreadable data, and the PlayerPrefsSerializer's default and size limit. It also covers
 * LevelProgress merging, stars and score, inventory rules and the per-level entries of
 * AllLevelStats. The later tests build their objects directly and need no Start.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// A serializable type unrelated to GameProgress, so its BinaryFormatter bytes form a valid payload
/// of the wrong type.
/// </summary>
[Serializable]
public class ForeignData { public int value = 7; }

public class ProgressTests : GameTest
{
    [Fact]
    public void ProgressSavedInOneRunIsFoundAfterARestartAndShown()
    {
        Start();
        GameProgress progress = scene.dataManager.gameProgress;
        progress.inventory.AddCoins(120);
        progress.inventory.AddItem(new AggressiveSlowdownItem());
        progress.AddColor(3, Color.red);
        scene.dataManager.GetLevelProgressForGameScene(2).completed = true;
        scene.dataManager.SaveGameProgress();

        // After a second Start, the saved coins, item, color 3 and level 2 completion must all be
        // back, while color slot 2, never set, stays null.
        Start();
        progress = scene.dataManager.gameProgress;
        Assert.Equal(120, progress.inventory.coins);
        Assert.Equal(1, progress.inventory.CountItems<AggressiveSlowdownItem>());
        Assert.Equal(1f, progress.colorsUnlocked[3].r);
        Assert.Null(progress.colorsUnlocked[2]);
        Assert.True(scene.dataManager.GetLevelProgressForGameScene(2).completed);

        new GameObject("Visualizer").AddComponent<GameProgressVisualizer>();
        EngineHost.Step();
        Assert.Contains(GUI.drawn, line => line.Contains("[LevelProgress: Level 2, Completed"));
    }

    [Fact]
    public void CorruptOrForeignDataGivesFreshProgress()
    {
        Start();
        // Eight arbitrary bytes encoded as Base64 do not form a stored progress, so Load falls
        // back to 0 coins and logs the failure.
        PlayerPrefs.SetString("game_progress", Convert.ToBase64String(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }));
        Assert.Equal(0, GameProgress.Load().inventory.coins);
        Assert.Contains("Unable to decode", Log);

        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, new ForeignData());
        PlayerPrefs.SetString("game_progress", Convert.ToBase64String(stream.ToArray()));
        GameProgress fresh = GameProgress.Load();
        Assert.True(fresh.firstTimePlaying);
        // Fresh progress has GAME_SCENE_COUNT + 1 level entries, the same count AllLevelStats
        // holds.
        Assert.Equal(GameController.GAME_SCENE_COUNT + 1, fresh.allLevelProgress.Count);
    }

    [Fact]
    public void SerializerGivesDefaultForAMissingKeyAndFalseWhenPrefsAreFull()
    {
        Start();
        // A missing key gives the default, which is null for a class.
        Assert.Null(PlayerPrefsSerializer.Load<GameProgress>("missing"));

        Assert.True(PlayerPrefsSerializer.Save("small", new LevelProgress { coins = 4 }));
        Assert.Equal(4, PlayerPrefsSerializer.Load<LevelProgress>("small").coins);

        // A string of 1024 * 1024 = 1,048,576 characters is over the limit: Save returns false and
        // logs it.
        Assert.False(PlayerPrefsSerializer.Save("huge", new string('x', 1024 * 1024)));
        Assert.Contains("1MB storage limit", Log);
    }

    [Fact]
    public void MergeBestKeepsTheBestOfEachAndAFirstCompletionsTime()
    {
        var saved = new LevelProgress { gameSceneIndex = 1 };
        // The first completion takes the record's time of 40.
        saved.MergeBest(new LevelProgress { gameSceneIndex = 1, completed = true, completionTime = 40, stars = 2, coins = 3, playersSpawned = 4, playersDied = 1 });
        Assert.True(saved.completed);
        Assert.Equal(40, saved.completionTime);

        saved.MergeBest(new LevelProgress { gameSceneIndex = 1, completed = true, completionTime = 30, stars = 1, coins = 1, playersSpawned = 5, playersDied = 0 });
        Assert.Equal(30, saved.completionTime);
        Assert.Equal(2, saved.stars);
        Assert.Equal(3, saved.coins);
        // Each field keeps its best: time 30 beats 40, stars stay 2 over 1 and coins 3 over 1.
        // Survivors become 5 (5 spawned, 0 died) over 3 (4 spawned, 1 died).
        Assert.Equal(5, saved.playersSurvived);

        // A slower completion and an uncompleted record both leave the best time at 30.
        saved.MergeBest(new LevelProgress { gameSceneIndex = 1, completed = true, completionTime = 50 });
        Assert.Equal(30, saved.completionTime);
        saved.MergeBest(new LevelProgress { gameSceneIndex = 1 });
        Assert.Equal(30, saved.completionTime);

        // A record for another gameSceneIndex changes nothing.
        saved.MergeBest(new LevelProgress { gameSceneIndex = 2, completed = true, completionTime = 5 });
        Assert.Equal(30, saved.completionTime);
    }

    [Fact]
    public void StarsCountCompletionSurvivorsAndCoinsAgainstTheTargets()
    {
        var stats = new AllLevelStats.LevelStats { targetGermCount = 3, targetCoinCount = 2 };
        Assert.Equal(0, new LevelProgress { playersSpawned = 2, coins = 1 }.CalculateStars(stats));
        Assert.Equal(1, new LevelProgress { completed = true, playersSpawned = 2, coins = 1 }.CalculateStars(stats));
        // Against targets of 3 germs and 2 coins, a record that is not completed gives 0 stars.
        // Completed with 2 survivors and 1 coin gives 1, and completed with 3 survivors (4 - 1)
        // and 2 coins gives 3.
        Assert.Equal(3, new LevelProgress { completed = true, playersSpawned = 4, playersDied = 1, coins = 2 }.CalculateStars(stats));

        Assert.Equal(1200, new LevelProgress { playersSpawned = 3, coins = 4 }.score);
        // Score is 0 once every spawned player has died, even with coins.
        Assert.Equal(0, new LevelProgress { playersSpawned = 3, playersDied = 3, coins = 4 }.score);
    }

    [Fact]
    public void InventoryCoinsAndItems()
    {
        var inventory = new PlayerInventory();
        inventory.AddCoins(30);
        // Removing more coins than are held fails and leaves the balance at 30.
        Assert.False(inventory.RemoveCoins(40));
        Assert.Equal(30, inventory.coins);
        Assert.True(inventory.RemoveCoins(30));

        inventory.AddItem(new AggressiveSlowdownItem(), 3);
        // Adding null leaves the count at 3.
        inventory.AddItem(null);
        Assert.Equal(3, inventory.CountItems<AggressiveSlowdownItem>());
        Assert.True(inventory.RemoveItem<AggressiveSlowdownItem>());
        Assert.Equal(2, inventory.FindAllItems<AggressiveSlowdownItem>().Count);

        inventory.AddItem(new SingleItem());
        inventory.AddItem(new SingleItem());
        // With allowMultiple false, a second copy is not added.
        Assert.Equal(1, inventory.CountItems<SingleItem>());
        Assert.True(inventory.RemoveItem<SingleItem>());
        Assert.False(inventory.RemoveItem<SingleItem>());
    }

    class SingleItem : BaseMarketItem
    {
        public SingleItem() { allowMultiple = false; }
    }

    [Fact]
    public void AllLevelStatsHoldsOneEntryForEachLevelAndDropsUnknownOnes()
    {
        var stats = ScriptableObject.CreateInstance<AllLevelStats>();
        // A fresh instance holds one entry for each index from -1 to GAME_SCENE_COUNT - 1.
        Assert.Equal(Enumerable.Range(-1, GameController.GAME_SCENE_COUNT + 1), stats.allLevelStats.Select(s => s.gameSceneIndex));

        stats.allLevelStats.Add(new AllLevelStats.LevelStats { gameSceneIndex = 9 });
        stats.allLevelStats.Add(new AllLevelStats.LevelStats { gameSceneIndex = -4 });
        // Calling the private OnEnable by reflection drops the entries for 9 and -4, which lie
        // outside that range.
        typeof(AllLevelStats).GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(stats, null);
        Assert.Equal(GameController.GAME_SCENE_COUNT + 1, stats.allLevelStats.Count);
    }
}
