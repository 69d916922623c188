/*
 * Tests that play a level to its win and use the market, then check the UI, the log and the
 * progress saved through GameProgress.Load. Each test calls Start first, and the market tests call
 * scene.Run(1) once before using the market. The win test collects one coin, puts every player
 * into the win colliders and steps frames until the result screen shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WinAndMarketTests : GameTest
{
    [Fact]
    public void WinningShowsTheResultAndSavesItWithTheEarnedCoins()
    {
        Start();
        // Touching the coin with the first player collects the one coin that the saved level and
        // inventory later report.
        EngineHost.Trigger(scene.coin.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        Collider2D suction = scene.winZone.transform.GetChild(0).GetComponent<Collider2D>();
        Player[] blobs = scene.players;
        foreach (Player blob in blobs)
        {
            // Every player enters both the suction child collider and the fade collider, so the
            // win sequence runs for each one.
            EngineHost.Trigger(suction, ExampleScene.Body(blob));
            EngineHost.Trigger(scene.winFade.GetComponent<Collider2D>(), ExampleScene.Body(blob));
        }
        Quaternion before = blobs[0].transform.rotation;
        scene.Run(10);
        // After ten frames, the first player has rotated and shrunk below full scale while being
        // drawn in.
        Assert.NotEqual(before.z, blobs[0].transform.rotation.z);
        Assert.True(blobs[0].transform.localScale.x < 1f);

        scene.Run(100);

        Assert.True(scene.winZone.hasTriggered);
        Assert.True(blobs[1].rb.isKinematic);
        Assert.False(blobs[0].gameObject.activeSelf);
        Assert.Contains("PostTrigger(LevelCompleted", Log);
        Assert.False(Toolbox.FindComponent<BlobTrackingUI>().gameObject.activeSelf);
        Assert.True(scene.winRapport.visible);
        Assert.Equal("3", scene.winRapport.starsText.text);
        // With no earlier save, the best-stars field still shows 0 while this run shows 3.
        Assert.Equal("0", scene.winRapport.bestStarsText.text);
        Assert.Contains("SetState(InGame, PerfectScore)", Log);

        GameProgress saved = GameProgress.Load();
        LevelProgress level = saved.allLevelProgress.Find(l => l.gameSceneIndex == 0);
        Assert.True(level.completed);
        Assert.Equal(3, level.stars);
        Assert.Equal(1, level.coins);
        Assert.True(level.completionTime > 0);
        Assert.Equal(1, saved.inventory.coins);

        // A coinless replay earns nothing: only coins beyond the saved best are new.
        scene.gameController.ReloadCurrentScene();
        // Two seconds pass after the reload before the win zone is fired directly, without moving
        // any player.
        EngineHost.StepSeconds(2f);
        scene.winZone.Trigger();
        scene.Run(5);
        saved = GameProgress.Load();
        Assert.Equal(1, saved.allLevelProgress.Find(l => l.gameSceneIndex == 0).coins);
        Assert.Equal(1, saved.inventory.coins);
    }

    [Fact]
    public void AWinZoneFiresOnceUnlessItMayFireAgain()
    {
        Start();
        Assert.True(scene.winZone.Trigger());
        // A second Trigger returns false while canTriggerMultipleTimes is off.
        Assert.False(scene.winZone.Trigger());
        ExampleScene.Set(scene.winZone, "canTriggerMultipleTimes", true);
        Assert.True(scene.winZone.Trigger());
    }

    [Fact]
    public void TheMarketSellsColoursAndSlowdownItemsAndTurnsInputOff()
    {
        Start();
        MarketCanvas market = Layout.Market();
        scene.Run(1);
        InputController input = Toolbox.FindComponent<InputController>();

        market.Show();
        Assert.False(input.enabled);
        market.SetState((int)MarketCanvas.MarketState.PowerUps);
        Assert.True(market.powerUpsCanvas.enabled);
        Assert.False(market.customizationCanvas.enabled);

        market.AddCoins(540);
        Assert.Equal("540", market.coinsIndicator.text);
        market.SetColorIndex(2);
        market.ChangeColor();
        // 540 coins drop to 40 when colour 2 is bought. A second ChangeColor leaves 40, so an
        // unlocked colour is not charged again.
        Assert.Equal("40", market.coinsIndicator.text);
        Assert.Equal(market.colorButtonsPanel.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().color, market.playerPrefab.GetComponent<PlayerJumpIndicator>().fullyCharged);
        market.ChangeColor();
        Assert.Equal("40", market.coinsIndicator.text);

        market.BuyAggressiveSlowdown(1);
        market.BuyAggressiveSlowdown(2);
        // The balance falls from 40 to 15, only one item is owned and a failure sound is logged,
        // so one of the two purchases is refused.
        Assert.Equal("15", market.coinsIndicator.text);
        Assert.Equal("You own: 1", market.powerUpsYouOwnLabel.text);
        Assert.Contains("Play_Generic_UI_Failure", events);

        GameProgress saved = GameProgress.Load();
        Assert.NotNull(saved.colorsUnlocked[2]);
        Assert.Equal(1, saved.inventory.CountItems<AggressiveSlowdownItem>());
        Assert.Equal(15, saved.inventory.coins);

        market.CloseMarket();
        // Closing the market turns input back on and leaves the parent canvas visible.
        Assert.True(input.enabled);
        Assert.True(market.parentCanvas.visible);
        Assert.False(market.marketCanvas.enabled);
    }

    [Fact]
    public void AColourCostsWhatItCostsAndFailsWithoutTheCoins()
    {
        Start();
        MarketCanvas market = Layout.Market();
        scene.Run(1);
        // 499 coins are not enough for colour 0: the balance stays the same, nothing is saved and
        // a failure sound is logged.
        market.AddCoins(499);
        market.SetColorIndex(0);
        market.ChangeColor();

        Assert.Equal("499", market.coinsIndicator.text);
        Assert.Null(GameProgress.Load().colorsUnlocked[0]);
        Assert.Contains("Play_Generic_UI_Failure", events);
    }
}
