/*
 * Tests how blobs meet level pieces: glue that pulls, holds and frees them, hazards that kill and
 * split clusters, checkpoints that respawn blobs, and coins that score once. Blobs come from
 * scene.players after Start. Contacts are sent by hand with EngineHost.Trigger and
 * EngineHost.Collide, and scene.Run or timed steps let the scripts react.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Builds glue as a trigger child of a parent scaled 2, so a blob parented to it shows local
    /// scale 1 / 2 = 0.5 while stuck.
    /// </summary>
    StickyObject Glue()
    {
        GameObject parent = ExampleScene.Inactive("GluePlatform");
        parent.transform.localScale = new Vector3(2, 2, 1);
        GameObject glue = Layout.Child(parent, "Glue");
        glue.AddComponent<CircleCollider2D>().isTrigger = true;
        StickyObject sticky = glue.AddComponent<StickyObject>();
        parent.SetActive(true);
        return sticky;
    }

    [Fact]
    public void GluePullsSticksAndAJumpFrees()
    {
        Start();
        Player blob = scene.players[0];
        StickyObject glue = Glue();
        // The glue sits two units to the right of the blob, so its pull shows as positive x
        // velocity.
        glue.transform.position = blob.transform.position + new Vector3(2, 0, 0);

        EngineHost.Trigger(glue.GetComponent<Collider2D>(), ExampleScene.Body(blob));
        EngineHost.Step(2);
        Assert.True(blob.rb.velocity.x > 0);

        blob.Jump(Vector2.up, 1f);
        // Touching the glue after a jump sticks the blob: its body turns kinematic, it takes the
        // glue's parent, and its jump count goes back to 0.
        EngineHost.Collide(ExampleScene.Body(blob), glue.GetComponent<Collider2D>());
        Assert.True(blob.rb.isKinematic);
        Assert.Same(glue.transform.parent, blob.transform.parent);
        Assert.Equal(0.5f, blob.transform.localScale.x, 3);
        Assert.Equal(0, blob.currentJumps);

        // The next jump frees it: physics comes back on, the blob has no parent, and its local
        // scale is 1 again.
        blob.Jump(Vector2.up, 1f);
        Assert.False(blob.rb.isKinematic);
        Assert.Null(blob.transform.parent);
        Assert.Equal(1f, blob.transform.localScale.x, 3);
    }

    [Fact]
    public void GlueSticksAWholeCluster()
    {
        Start();
        Player a = scene.players[0], b = scene.players[1];
        EngineHost.Collide(ExampleScene.Body(a), ExampleScene.Body(b));
        StickyObject glue = Glue();

        // Glue catches the whole cluster formed by colliding a and b, holding the cluster's body
        // and transform.
        EngineHost.Collide(ExampleScene.Body(a), glue.GetComponent<Collider2D>());

        Assert.True(a.cluster.rb.isKinematic);
        Assert.Same(glue.transform.parent, a.cluster.transform.parent);
        a.Jump(Vector2.up, 1f);
        Assert.Null(a.cluster.transform.parent);
    }

    [Fact]
    public void AHazardSplitsTheClusterAndKillsTheBlob()
    {
        Start();
        Player a = scene.players[0], b = scene.players[1];
        EngineHost.Collide(ExampleScene.Body(a), ExampleScene.Body(b));
        Hazard hazard = Layout.Trigger<Hazard>(a.transform.position);

        // The hazard sits on a, so the trigger kills a while b survives with no cluster; Unity's
        // bool test on a destroyed object gives false.
        EngineHost.Trigger(hazard.GetComponent<Collider2D>(), ExampleScene.Body(a));
        scene.Run(1);

        Assert.False(a);
        Assert.True(b);
        Assert.Null(b.cluster);
        Assert.Equal(1, scene.playerManager.playersDied);
        Assert.Equal(2, scene.playerManager.playersSpawned);
        Assert.Contains("Play_SplitSFX", events);
        // Exactly one death effect exists right after the death, and none one second later.
        Assert.Single(Object.FindObjectsOfType<PlayerDeathEffect>());
        EngineHost.StepSeconds(1f);
        Assert.Empty(Object.FindObjectsOfType<PlayerDeathEffect>());
    }

    [Fact]
    public void TheFirstBlobGetsTheDefaultCheckpointAndOnlyOne()
    {
        Start();
        Checkpoint[] checkpoints = Object.FindObjectsOfType<Checkpoint>();
        Assert.Single(checkpoints);
        Assert.True(checkpoints[0].isDefaultCheckpoint);
        // Only the default checkpoint exists at start, placed at (-1, -1.5, 0).
        Assert.Equal(new Vector3(-1, -1.5f, 0), checkpoints[0].transform.position);
    }

    [Fact]
    public void AfterTheLastBlobDiesTheActiveCheckpointRespawnsBlobs()
    {
        Start();
        // The Checkpoint prefab is placed at x 4 and set to respawn 3 blobs.
        Checkpoint checkpoint = (Object.Instantiate(Resources.Load<GameObject>("Checkpoint"), new Vector3(4, 0, 0), Quaternion.identity) as GameObject).GetComponent<Checkpoint>();
        checkpoint.numbersOfBlobs = 3;
        scene.Run(1);
        EngineHost.Trigger(checkpoint.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        Assert.Contains("PostTrigger(CheckpointStinger", Log);

        // Once every blob dies after the touch, the touched checkpoint respawns them: 2 spawned at
        // start plus 3 respawned gives playersSpawned 5, all within 0.1 of spawnPoint.
        foreach (Player blob in scene.players) blob.Die();
        scene.Run(2);

        Assert.Equal(3, scene.players.Length);
        Assert.All(scene.players, p => Assert.True(Vector2.Distance(checkpoint.spawnPoint.position, p.transform.position) < 0.1f));
        Assert.Equal(5, scene.playerManager.playersSpawned);
    }

    [Fact]
    public void ACoinAddsItsAmountAndGoes()
    {
        Start();
        scene.coin.amount = 3;

        EngineHost.Trigger(scene.coin.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        // The same coin touched by two blobs counts once: points equal its amount of 3, not 6.
        EngineHost.Trigger(scene.coin.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[1]));
        scene.Run(1);

        PointManager points = Toolbox.FindComponent<PointManager>();
        Assert.Equal(3, points.points);
        Assert.Equal("3", points.pointsText.text);
        Assert.False(scene.coin);
        Assert.Contains("Play_CollectShellPoints", events);
        Assert.Single(Object.FindObjectsOfType<CoinsParticleSystem>());
    }

    [Fact]
    public void ACoinTouchedByATriggerOnlyStays()
    {
        Start();
        // First picks the player's first trigger collider and throws if it has none; a coin
        // touched only by it stays and adds nothing.
        Collider2D sense = scene.players[0].GetComponents<Collider2D>().First(c => c.isTrigger);

        EngineHost.Trigger(scene.coin.GetComponent<Collider2D>(), sense);
        scene.Run(1);

        Assert.True(scene.coin);
        Assert.Equal(0, Toolbox.FindComponent<PointManager>().points);
    }
}
