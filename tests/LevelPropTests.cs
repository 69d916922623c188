/*
 * Tests level props built in code: moving and rotating platforms, a one-way platform, a passage
 * for a single germ, a fading foreground, a winking toggle and a player spawner. Each test calls
 * Start and assembles the prop. It then drives the engine through EngineHost by stepping time,
 * sending trigger or collision events or clicking, and checks transforms, collider states,
 * material values or the player count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPropTests : GameTest
{
    [Fact]
    public void PlatformsMoveAndRotate()
    {
        Start();
        GameObject rig = ExampleScene.Inactive("MovingRig");
        Layout.Child(rig, "A").transform.position = new Vector3(0, 0, 0);
        Layout.Child(rig, "B").transform.position = new Vector3(2, 0, 0);
        Layout.Child(rig, "Marker").transform.position = new Vector3(9, 0, 0);
        var moving = Layout.Child(rig, "Platform").AddComponent<MovingPlatform>();
        moving.movementSpeed = 2f;
        // Turns on the first entry of toggleAxis only.
        moving.toggleAxis[0] = true;
        var rotating = new GameObject("Spinner").AddComponent<RotatingPlatform>();
        rotating.rotationSpeed = 9f;
        rig.SetActive(true);

        EngineHost.StepSeconds(0.5f);
        // After 0.5 s at movementSpeed 2 the rig must lie between x 0.5 and 1.5, and the spinner
        // at rotationSpeed 9 between 40 and 50 degrees.
        Assert.InRange(rig.transform.position.x, 0.5f, 1.5f);
        Assert.InRange(rotating.transform.rotation.eulerAngles.z, 40f, 50f);
        EngineHost.StepSeconds(1.5f);
        // At 2 s in total, x is again at most 1.5, so the rig has not run on past B at x 2.
        Assert.InRange(rig.transform.position.x, 0f, 1.5f);
    }

    [Fact]
    public void AOneWayPlatformLetsBlobsBelowItPass()
    {
        Start();
        var platform = new GameObject("OneWay");
        var box = platform.AddComponent<BoxCollider2D>();
        platform.AddComponent<OneWayPlatform>();
        Player[] blobs = scene.players;
        // Kinematic bodies keep the blobs where the test places them through the 1.2 s of steps.
        foreach (Player p in blobs) p.rb.isKinematic = true;
        blobs[1].transform.position = new Vector3(1, 1, 0);
        platform.transform.position = new Vector3(0, 0, 0);

        EngineHost.StepSeconds(1.2f);

        // Blob 0, left where it started, has its collision with the platform ignored; blob 1,
        // placed at y 1, keeps colliding. Index [1] needs a second CircleCollider2D on the player.
        Assert.True(Physics2D.GetIgnoreCollision(box, blobs[0].GetComponents<CircleCollider2D>()[0]));
        Assert.False(Physics2D.GetIgnoreCollision(box, blobs[1].GetComponents<CircleCollider2D>()[1]));
    }

    [Fact]
    public void ASingleGermPassageOpensOnlyForALoneBlob()
    {
        Start();
        GameObject passage = ExampleScene.Inactive("Passage");
        var solid = passage.AddComponent<BoxCollider2D>();
        var trigger = passage.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        passage.AddComponent<SingleGermPassage>();
        passage.SetActive(true);
        scene.Run(1);

        EngineHost.Trigger(trigger, ExampleScene.Body(scene.players[0]));
        Assert.False(solid.enabled);
        // A lone blob in the trigger opens the passage: the solid collider switches off and the
        // trigger is handed to the effector.
        Assert.True(trigger.usedByEffector);

        // Colliding the two blobs joins them, so the next entry is no longer a lone blob and the
        // passage closes again.
        EngineHost.Collide(ExampleScene.Body(scene.players[0]), ExampleScene.Body(scene.players[1]));
        EngineHost.Trigger(trigger, ExampleScene.Body(scene.players[0]));
        Assert.True(solid.enabled);
        Assert.False(trigger.usedByEffector);
    }

    [Fact]
    public void AForegroundFadesAwayWhileABlobIsBehindIt()
    {
        Start();
        GameObject foreground = ExampleScene.Inactive("Foreground");
        foreground.AddComponent<BoxCollider2D>().isTrigger = true;
        foreground.AddComponent<HideableForeground>().disappearanceSpeed = 0.1f;
        // Renderer.material gives the renderer its own material instance, and the test keeps that
        // reference to read _Alpha later.
        Material material = Layout.Child(foreground, "Mesh").AddComponent<SkinnedMeshRenderer>().material;
        foreground.SetActive(true);
        scene.Run(1);

        EngineHost.Trigger(foreground.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        EngineHost.StepSeconds(2.5f);
        Assert.True(material.GetFloat("_Alpha") > 0.8f);

        // After the same trigger call with false, _Alpha must fall below -0.8 within 2.5 s.
        EngineHost.Trigger(foreground.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]), false);
        EngineHost.StepSeconds(2.5f);
        Assert.True(material.GetFloat("_Alpha") < -0.8f);
    }

    [Fact]
    public void GameObjectOnOffWinksItsTarget()
    {
        Start();
        var winker = new GameObject("Winker").AddComponent<GameObjectOnOff>();
        winker.target = new GameObject("Eye");
        winker.maxWinkDelay = 0.4f;
        bool hidden = false, shownAgain = false;
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Step();
            // shownAgain is updated before hidden, so a step counts as shown again only if the
            // target was seen hidden in an earlier step; the 60 steps must hold a hide followed by
            // a show.
            shownAgain |= hidden && winker.target.activeSelf;
            hidden |= !winker.target.activeSelf;
        }
        Assert.True(shownAgain);
    }

    [Fact]
    public void SpawnMultiplePlayersSpawnsOnItsTimerAndFromItsButton()
    {
        Start();
        var spawner = new GameObject("Spawner").AddComponent<SpawnMultiplePlayers>();
        spawner.playerObjects = Resources.Load<GameObject>("Player");
        spawner.unitToSpawn = 2;
        spawner.spawnRate = 0.5f;

        EngineHost.StepSeconds(1.6f);
        // 1.6 s of steps on this timer must leave four players in all.
        Assert.Equal(4, scene.players.Length);

        // A click at (20, 20) must hit the drawn Spawn button and add one player, making 5.
        EngineHost.Click(new Vector2(20, 20));
        EngineHost.Step(2);
        Assert.Equal(5, scene.players.Length);
        Assert.Contains("Button: Spawn", GUI.drawn);
    }
}
