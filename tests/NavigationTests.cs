/*
 * Tests how GameController moves between scenes. Game-scene loads pass through the loading scene,
 * the tutorial routes by firstTimePlaying, the last level leads to the menu, and named scenes land
 * where they say. Static helpers map game indexes to global ones. Load jumps straight to a level,
 * and Settle gives a requested load 2 s of engine time.
 */
using UnityEngine;
using Xunit;

public class NavigationTests : GameTest
{
    void Load(int level)
    {
        Application.LoadLevel(level);
        scene.Run(1);
    }

    void Settle() { EngineHost.StepSeconds(2f); }

    [Fact]
    public void NextGameSceneLoadsTheNextLevelThroughTheLoadingScene()
    {
        Start();
        int spawned = 0, begun = 0;
        scene.gameController.onLoadLevelFinish += level => spawned = level;
        scene.gameController.onLoadLevelBegin += level => begun++;

        scene.gameController.LoadNextGameSceneOrMenu();
        // A second request made right away starts no second load: onLoadLevelBegin fires once.
        scene.gameController.LoadNextGameSceneOrMenu();
        scene.Run(1);
        Assert.Equal(GameController.SCENE_LOADING, Application.loadedLevel);
        Settle();

        Assert.Equal(GameController.GameSceneToGlobalIndex(1), Application.loadedLevel);
        // onLoadLevelFinish receives the global index of the scene that was loaded.
        Assert.Equal(Application.loadedLevel, spawned);
        Assert.Equal(1, begun);
        Assert.Equal(2, scene.players.Length);
    }

    [Fact]
    public void FromTheTutorialAFirstPlayGoesToTheStoryAndPastTheLastLevelToTheMenu()
    {
        Start();
        Load(GameController.SCENE_TUTORIAL);
        scene.gameController.LoadNextGameSceneOrMenu();
        Settle();
        Assert.Equal(GameController.SCENE_STORY, Application.loadedLevel);

        // Clearing firstTimePlaying makes the tutorial lead to game scene 0 instead of the story.
        scene.dataManager.gameProgress.firstTimePlaying = false;
        Load(GameController.SCENE_TUTORIAL);
        scene.gameController.LoadNextGameSceneOrMenu();
        Settle();
        Assert.Equal(GameController.GameSceneToGlobalIndex(0), Application.loadedLevel);

        Load(GameController.GameSceneToGlobalIndex(GameController.GAME_SCENE_COUNT - 1));
        // From the last game scene, this call needs two Settle calls: the first lands on the
        // loading scene, the second on the menu.
        scene.gameController.LoadNextGameSceneOrMenu(0.5f);
        Settle();
        Assert.Equal(GameController.SCENE_LOADING, Application.loadedLevel);
        Settle();
        Assert.Equal(GameController.SCENE_MENU, Application.loadedLevel);
    }

    [Fact]
    public void ReloadAndTheNamedScenesLoadWhereTheySay()
    {
        Start();
        Load(GameController.GameSceneToGlobalIndex(3));
        scene.gameController.ReloadCurrentScene();
        Settle();
        Assert.Equal(GameController.GameSceneToGlobalIndex(3), Application.loadedLevel);

        scene.gameController.LoadTutorialScene();
        Settle();
        Assert.Equal(GameController.SCENE_TUTORIAL, Application.loadedLevel);
        scene.gameController.LoadStoryScene(0.2f);
        Settle();
        // Loads given a second argument get two Settle calls before the check.
        Settle();
        Assert.Equal(GameController.SCENE_STORY, Application.loadedLevel);
        scene.gameController.LoadSplashScene();
        Settle();
        Assert.Equal(GameController.SCENE_SPLASH, Application.loadedLevel);
        scene.gameController.LoadGameScene(2, 0.5f);
        Settle();
        Settle();
        Assert.Equal(GameController.GameSceneToGlobalIndex(2), Application.loadedLevel);

        scene.gameController.Quit();
        // Quit is observed through EngineHost.quitRequested.
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void AnInvalidGameSceneIndexIsLogged()
    {
        Start();
        scene.gameController.LoadGameScene(GameController.GAME_SCENE_COUNT);
        // GAME_SCENE_COUNT is one past the last valid game index; the logged 5 shows that the
        // count is 5.
        Assert.Contains("Invalid game scene index: 5", Log);
    }

    [Fact]
    public void SceneIndexesMapBetweenGameAndGlobal()
    {
        // The static mapping needs no Start. Game index 0 is SCENE_FIRST_GAME_SCENE, and the
        // tutorial maps to -1, which counts as a tutorial index but not a game one. Game indexes
        // run from 0 to GAME_SCENE_COUNT - 1.
        Assert.Equal(GameController.SCENE_FIRST_GAME_SCENE, GameController.GameSceneToGlobalIndex(0));
        Assert.Equal(-1, GameController.GlobalToGameSceneIndex(GameController.SCENE_TUTORIAL));
        Assert.True(GameController.IsTutorialScene(-1));
        Assert.False(GameController.IsGameScene(-1));
        Assert.True(GameController.IsGameScene(0));
        Assert.True(GameController.IsGameScene(GameController.GAME_SCENE_COUNT - 1));
        Assert.False(GameController.IsGameScene(GameController.GAME_SCENE_COUNT));
    }
}
