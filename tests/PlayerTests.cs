/*
 * Tests blob movement and its feedback: swipe-to-jump input, jump strength rules and the dash,
 * landing, the mood, indicator and animator cues, and death after staying off screen. Jumps are
 * made through scene.Swipe or Player.Jump, and sounds are checked through the events list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void SwipeOnABlobJumpsAlongTheSwipe()
    {
        Start();
        Player blob = scene.players[0];

        scene.Swipe(blob, new Vector2(150, 150));

        // A swipe of (150, 150) is diagonal, so x velocity must be positive and within 0.5 of y
        // velocity.
        Assert.True(blob.rb.velocity.x > 0 && Mathf.Abs(blob.rb.velocity.x - blob.rb.velocity.y) < 0.5f);
        Assert.Contains("Play_Jumping", events);
        Assert.Equal(1, blob.currentJumps);
        // The camera's private lastlySwipedTarget must point at the swiped blob.
        Assert.Same(blob.gameObject, Layout.Get<GameObject>(Object.FindObjectsOfType<AdvancedCamera>()[0], "lastlySwipedTarget"));
        float height = blob.transform.position.y;
        scene.Run(5);
        Assert.True(blob.transform.position.y > height);
    }

    [Fact]
    public void SwipeOnEmptyScreenAndSwipeWhileInputIsOffJumpNoBlob()
    {
        Start();
        // A press at (10, 700) and a release at (10, 400) make a swipe over empty screen; after
        // that, input is switched off and a swipe is made on a blob.
        EngineHost.Press(new Vector2(10, 700));
        scene.Run(1);
        EngineHost.Release(new Vector2(10, 400));
        scene.Run(1);
        Toolbox.FindComponent<InputController>().enabled = false;
        scene.Swipe(scene.players[0], new Vector2(0, 300));

        Assert.DoesNotContain("Play_Jumping", events);
        Assert.All(scene.players, p => Assert.Equal(Vector2.zero, p.rb.velocity));
    }

    [Fact]
    public void DoubleJumpIsWeakerThenAJumpBecomesADash()
    {
        Start();
        Player blob = scene.players[0];

        blob.Jump(Vector2.up, 2f);
        // Velocity is zeroed before each jump so each assertion reads that jump alone. A strength
        // of 2 still gives exactly force on the first jump, and the second jump gives force times
        // doubleJumpFactor.
        Assert.Equal(blob.force, blob.rb.velocity.y, 3);
        blob.rb.velocity = Vector2.zero;
        blob.Jump(Vector2.up, 1f);
        Assert.Equal(blob.force * blob.doubleJumpFactor, blob.rb.velocity.y, 3);

        blob.rb.velocity = Vector2.zero;
        // A third, downward jump gives -force times downwardsFactor and posts Play_Exhausted.
        blob.Jump(-Vector2.up, 1f);
        Assert.Equal(-blob.force * blob.downwardsFactor, blob.rb.velocity.y, 3);
        Assert.Contains("Play_Exhausted", events);

        // A sideways dash waits for the swipe delay, and drops the upward part of the swipe.
        blob.rb.velocity = Vector2.zero;
        blob.Jump(new Vector2(1, 1), 1f);
        Assert.Equal(0f, blob.rb.velocity.x, 3);
        // After waiting swipeDelay plus 0.1 s, the same swipe gives x velocity of force times
        // sidewaysFactor.
        EngineHost.StepSeconds(blob.swipeDelay + 0.1f);
        blob.rb.velocity = Vector2.zero;
        blob.Jump(new Vector2(1, 1), 1f);
        Assert.Equal(blob.force * blob.sidewaysFactor, blob.rb.velocity.x, 3);
        Assert.Equal(0f, blob.rb.velocity.y, 3);
    }

    [Fact]
    public void LandingOnTerrainResetsTheJumpsAndOtherContactsDoNot()
    {
        Start();
        Player blob = scene.players[0];
        blob.Jump(Vector2.up, 1f);
        blob.Jump(Vector2.up, 1f);

        GameObject wall = new GameObject("Wall");
        EngineHost.Collide(ExampleScene.Body(blob), wall.AddComponent<BoxCollider2D>());
        // A plain collider does not count as terrain, so both jumps stay counted.
        Assert.Equal(2, blob.currentJumps);

        EngineHost.Collide(ExampleScene.Body(blob), scene.ground);
        // Contact with scene.ground resets the count, posts Play_Landing and leaves a landing
        // effect.
        Assert.Equal(0, blob.currentJumps);
        Assert.Contains("Play_Landing", events);
        Assert.True(Object.FindObjectsOfType<BubbleLandingEffect>().Length > 0);
    }

    [Fact]
    public void JumpShowsTheMoodTheIndicatorAndTheAnimation()
    {
        Start();
        Player blob = scene.players[0];
        var mood = blob.GetComponent<PlayerMoodHandler>();
        // A fresh texture and a set color give values the asserts can match after two jumps.
        mood.happyTexture = new Texture();
        var indicator = blob.GetComponent<PlayerJumpIndicator>();
        indicator.notCharged = Color.red;

        blob.Jump(Vector2.up, 1f);
        blob.Jump(Vector2.up, 1f);

        Assert.Same(mood.happyTexture, mood.mouthRenderer.material.GetTexture("_MainTex"));
        Assert.Equal(Color.red, indicator.renderer.material.GetColor("_JumpIndicatorColor"));
        Assert.True(blob.GetComponent<Animator>().GetBool("jump"));
    }

    [Fact]
    public void ABlobOffScreenForItsDeathDelayDies()
    {
        Start();
        Player blob = FirstBlobBelowTheView(-100);

        // The blob is alive at deathDelay - 1 s and gone by deathDelay + 0.5 s; with deathDelay 3,
        // for example, that is 2 s and 3.5 s.
        EngineHost.StepSeconds(blob.deathDelay - 1f);
        Assert.True(blob);
        EngineHost.StepSeconds(1.5f);
        Assert.False(blob);
        Assert.Equal(1, scene.playerManager.playersDied);
        Assert.Contains("Play_Hero_Death", events);
    }
}
