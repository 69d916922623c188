/*
 * Runs Enemy behaviour against the blobs and reads the result from its private state. It covers
 * patrol along waypoints and the size-based choice on sight between aggressive, love and scared.
 * It also covers the chase, flee, hide and investigate phases that follow. Sight is simulated with
 * trigger events on the enemy's Sight collider. Outcomes are read from the state field, posted
 * audio events, logged music state changes and the time scale.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Reads the enemy's private state field by name.
    /// </summary>
    static Enemy.EnemyState State(Enemy enemy) { return Layout.Get<Enemy.EnemyState>(enemy, "state"); }

    /// <summary>An enemy of the given size beside the first blob, which it sees.</summary>
    Enemy EnemySeeing(Player blob, float offset, int size)
    {
        // Places the enemy offset to one side of the blob, with a patrol waypoint twice as far out
        // on the same line.
        Enemy enemy = Layout.Enemy(blob.transform.position + new Vector3(offset, 0, 0), size, new Vector3(offset * 2, 0, 0));
        Sees(enemy, blob);
        return enemy;
    }

    void Sees(Enemy enemy, Player player, bool enter = true)
    {
        // With enter set to false, this simulates the blob leaving the enemy's sight trigger.
        EngineHost.Trigger(Layout.Sight(enemy), ExampleScene.Body(player), enter);
    }

    [Fact]
    public void PatrolWalksTheWaypointsInALoopWaitingAtEach()
    {
        Start();
        // Patrol traced from (0,3): it reaches (1,3) in 55 frames and still waits there 15 frames
        // later. Within the next 100 frames it goes past x=-0.85, and it returns beyond x=0.5
        // afterwards.
        Enemy enemy = Layout.Enemy(new Vector3(0, 3, 0), 1, new Vector3(1, 3, 0), new Vector3(-1, 3, 0));

        scene.Run(55);
        Assert.True(Vector2.Distance(enemy.transform.position, new Vector2(1, 3)) < 0.15f);
        scene.Run(15);
        Assert.True(Vector2.Distance(enemy.transform.position, new Vector2(1, 3)) < 0.15f);
        float lowest = float.MaxValue;
        for (int i = 0; i < 100; i++)
        {
            scene.Run(1);
            lowest = Mathf.Min(lowest, enemy.transform.position.x);
        }
        Assert.True(lowest < -0.85f);
        scene.Run(120);
        Assert.True(enemy.transform.position.x > 0.5f);
        Assert.Equal(Enemy.EnemyState.Patrol, State(enemy));
    }

    [Fact]
    public void ASmallerBlobIsChasedAndKilledThenTheEnemyFlees()
    {
        Start();
        Player blob = scene.players[0];
        // A size-2 enemy sees a single blob, which is too small. Within three frames it turns
        // aggressive and posts its attack sound and music state. It then kills the blob and flees.
        Enemy enemy = EnemySeeing(blob, -2f, 2);
        scene.Run(3);
        Assert.Equal(Enemy.EnemyState.Aggressive, State(enemy));
        Assert.Contains("Play_NPC_Pursuing_AttackMode", events);
        Assert.Contains("SetState(InGame, Attack)", Log);
        scene.Run(150);

        Assert.False(blob);
        Assert.Contains("Play_AttackHit", events);
        Assert.Equal(Enemy.EnemyState.Fleeing, State(enemy));
    }

    [Fact]
    public void WithTheBlobGoneTheEnemyInvestigatesThenWalksBackToPatrol()
    {
        Start();
        Player blob = scene.players[0];
        // Losing sight mid-chase sends the aggressive behaviour to Investigating close to where
        // the chase stopped. After 300 more frames the enemy is patrolling again.
        Enemy enemy = Layout.Enemy(blob.transform.position + new Vector3(-3, 0, 0), 2, new Vector3(-6, -1.5f, 0));
        Sees(enemy, blob);
        scene.Run(30);
        Vector3 chased = enemy.transform.position;

        Sees(enemy, blob, false);
        scene.Run(20);
        Assert.Equal(AggressiveAIBehavior.AggressiveState.Investigating, Layout.Get<AggressiveAIBehavior.AggressiveState>(enemy.GetComponent<AggressiveAIBehavior>(), "state"));
        Assert.True(Mathf.Abs(chased.x - enemy.transform.position.x) < 0.2f);
        scene.Run(300);
        Assert.Equal(Enemy.EnemyState.Patrol, State(enemy));
    }

    [Fact]
    public void WithTheSlowdownItemTimeSlowsNearTheAggressiveEnemy()
    {
        Start();
        // With this inventory item, time drops below half speed while the enemy is aggressive.
        // Normal speed returns after sight is lost.
        scene.dataManager.gameProgress.inventory.AddItem(new AggressiveSlowdownItem());
        Player blob = scene.players[0];
        Enemy enemy = EnemySeeing(blob, -2f, 2);

        scene.Run(45);

        Assert.True(Time.timeScale < 0.5f);
        Sees(enemy, blob, false);
        scene.Run(100);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ABlobOfTheRightSizeIsLovedAndItsTouchKillsTheEnemyIntoBlobs()
    {
        Start();
        Player blob = scene.players[0];
        // A size-1 enemy and a single blob are a just-right match. The enemy comes within 1.1
        // units, plays hearts on both, slows time and shows one big heart bubble. The blob's touch
        // then kills it, adding five blobs, a love stinger and a spawn sound.
        Enemy enemy = EnemySeeing(blob, -3f, 1);
        scene.Run(150);
        Assert.Equal(Enemy.EnemyState.Love, State(enemy));
        Assert.True(Vector3.Distance(enemy.transform.position, blob.transform.position) < 1.1f);
        Assert.True(enemy.smallHeartsEffect.isPlaying);
        Assert.True(blob.smallHeartsEffect.isPlaying);
        Assert.True(Time.timeScale < 1f);
        Assert.Single(Object.FindObjectsOfType<BigHeartBubbleEffect>().Where(b => b.isActiveAndEnabled).Take(1));

        EngineHost.Collide(ExampleScene.Body(enemy), ExampleScene.Body(blob));
        scene.Run(2);

        Assert.False(enemy);
        Assert.Equal(2 + 5, scene.players.Length);
        Assert.Contains("PostTrigger(LoveStinger", Log);
        Assert.Contains("Play_ChildSpawn", events);
    }

    [Fact]
    public void AMuchBiggerBlobScaresTheEnemyWhichFleesHidesReturnsAndTurnsAggressive()
    {
        Start();
        Player a = scene.players[0], b = scene.players[1];
        // The merged pair is a size-2 cluster. With scaredSizeDifference set to 1, the size-1
        // enemy is scared of it.
        EngineHost.Collide(ExampleScene.Body(a), ExampleScene.Body(b));
        Enemy enemy = Layout.Enemy(a.transform.position + new Vector3(-4, 0, 0), 1, new Vector3(-8, 0, 0));
        ExampleScene.Set(enemy, "scaredSizeDifference", 1);
        Vector3 start = enemy.transform.position;

        Sees(enemy, a);
        scene.Run(3);
        Assert.Equal(Enemy.EnemyState.Scared, State(enemy));

        // Bringing the cluster two units from the enemy makes it flee with its body disabled and
        // pushed to a greater z. Once sight is lost it comes back aggressive with its body
        // enabled.
        a.cluster.transform.position = enemy.transform.position + new Vector3(2, 0, 0);
        a.transform.position = a.cluster.transform.position;
        scene.Run(30);
        Assert.Equal(Enemy.EnemyState.Fleeing, State(enemy));
        Assert.False(ExampleScene.Body(enemy).enabled);
        Assert.True(enemy.transform.position.z > start.z);

        Sees(enemy, a, false);
        scene.Run(250);
        Assert.Equal(Enemy.EnemyState.Aggressive, State(enemy));
        Assert.True(ExampleScene.Body(enemy).enabled);
    }

    [Fact]
    public void SizeRulesPickScaredLoveOrAggressive()
    {
        Start();
        Enemy enemy = Layout.Enemy(new Vector3(0, 5, 0), 2, new Vector3(0, 5, 0));
        Player[] blobs = scene.players;

        // Size rules for a size-2 enemy: one blob is too small, and a null player is never too
        // big. A two-blob cluster is just right. With scaredSizeDifference 0, the same cluster
        // counts as too big instead.
        Assert.True(enemy.IsPlayerSizeTooSmall(blobs[0]));
        Assert.False(enemy.IsPlayerSizeJustRight(blobs[0]));
        Assert.False(enemy.IsPlayerSizeTooBig(null));

        EngineHost.Collide(ExampleScene.Body(blobs[0]), ExampleScene.Body(blobs[1]));
        Assert.True(enemy.IsPlayerSizeJustRight(blobs[0]));
        ExampleScene.Set(enemy, "scaredSizeDifference", 0);
        Assert.True(enemy.IsPlayerSizeTooBig(blobs[0]));
        Assert.False(enemy.IsPlayerSizeJustRight(blobs[0]));
    }

    [Fact]
    public void SightPicksTheNearestBlobInRange()
    {
        Start();
        Enemy enemy = Layout.Enemy(new Vector3(3, -1.5f, 0), 1, new Vector3(3, -1.5f, 0));
        Sight sight = enemy.GetComponentInChildren<Sight>();
        Sees(enemy, scene.players[0]);
        Sees(enemy, scene.players[1]);

        // With both blobs inside the trigger, closestPlayer is players[1]. After that blob dies,
        // closestVisiblePlayer falls back to players[0].
        EngineHost.Step();
        Assert.Same(scene.players[1], sight.closestPlayer);

        scene.players[1].Die();
        EngineHost.Step();
        Assert.Same(scene.players[0], sight.closestVisiblePlayer);
    }
}
