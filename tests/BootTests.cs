/*
 * Checks the launch path into the menu. The call saves progress and passes through the loading
 * scene. Each load event then reports the menu once, and no player is spawned.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LoadMenuSceneSavesTheLaunchAndLoadsTheMenuThroughTheLoadingScene()
    {
        Start();
        var begun = new System.Collections.Generic.List<int>();
        var finished = new System.Collections.Generic.List<int>();
        scene.gameController.onLoadLevelBegin += begun.Add;
        scene.gameController.onLoadLevelFinish += finished.Add;

        scene.gameController.LoadMenuScene();
        scene.Run(1);

        // One frame after the call, the loading scene is current and the first-launch flag is
        // already saved as cleared.
        Assert.Equal(GameController.SCENE_LOADING, Application.loadedLevel);
        Assert.False(GameProgress.Load().firstTimeLaunchingApplication);
        EngineHost.StepSeconds(2f);
        Assert.Equal(GameController.SCENE_MENU, Application.loadedLevel);
        Assert.Equal(new[] { GameController.SCENE_MENU }, begun);
        Assert.Equal(new[] { GameController.SCENE_MENU }, finished);
        Assert.Equal(0, scene.playerManager.playersSpawned);
    }
}
