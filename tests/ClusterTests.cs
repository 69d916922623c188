/*
 * Checks how blobs combine into a PlayerCluster and act as one. Touching blobs share a cluster
 * that becomes their parent and is registered with the camera. Jumps and dashes scale with the
 * cluster's size, and clusters merge on contact. A split frees every blob and removes the cluster.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClusterTests : GameTest
{
    /// <summary>
    /// Tops the scene up to count blobs by instantiating the Player prefab in a row at y=-1.5. One
    /// frame lets them register before the scene's list is returned.
    /// </summary>
    Player[] Blobs(int count)
    {
        GameObject prefab = Resources.Load<GameObject>("Player");
        for (int i = scene.players.Length; i < count; i++)
            Object.Instantiate(prefab, new Vector3(i, -1.5f, 0), Quaternion.identity);
        scene.Run(1);
        return scene.players;
    }

    /// <summary>
    /// Simulates a collision between the two blobs' bodies, which is what forms or grows a cluster.
    /// </summary>
    static void Touch(Player a, Player b) { EngineHost.Collide(ExampleScene.Body(a), ExampleScene.Body(b)); }

    [Fact]
    public void TwoBlobsThatTouchFormAClusterTheCameraKnows()
    {
        Start();
        Player a = scene.players[0], b = scene.players[1];

        Touch(a, b);
        scene.Run(1);

        Assert.NotNull(a.cluster);
        Assert.Same(a.cluster, b.cluster);
        Assert.Equal(2, a.size);
        Assert.Same(a.cluster.transform, a.transform.parent);
        Assert.Contains("Play_Merging", events);
        var clusters = Layout.Get<List<PlayerCluster>>(Object.FindObjectsOfType<AdvancedCamera>()[0], "currentClusters");
        Assert.Equal(new[] { a.cluster }, clusters);
    }

    [Fact]
    public void AClusterJumpsWithForceTimesSizeAndLongJumpsFromLongJumpBlobCount()
    {
        Start();
        Player[] blobs = Blobs(5);
        Touch(blobs[0], blobs[1]);
        PlayerCluster cluster = blobs[0].cluster;

        blobs[0].Jump(Vector2.up, 0.5f);
        // Upward jump at strength 0.5 with two blobs: the velocity is force × 0.5 × size 2.
        Assert.Equal(cluster.force * 0.5f * 2, cluster.rb.velocity.y, 3);

        // Each remaining blob touches the first one after a frame, so the cluster grows to five.
        // At that size an upward swipe is multiplied by longJumpMultiplier.
        foreach (Player blob in blobs.Skip(2))
        {
            scene.Run(1);
            Touch(blob, blobs[0]);
        }
        Assert.Equal(5, cluster.size);
        cluster.rb.velocity = Vector2.zero;
        blobs[4].Jump(Vector2.up, 1f);
        Assert.Equal(cluster.force * 5 * cluster.longJumpMultiplier, cluster.rb.velocity.y, 3);
    }

    [Fact]
    public void DashesOfAClusterScaleWithItsSize()
    {
        Start();
        Player[] blobs = Blobs(2);
        Touch(blobs[0], blobs[1]);
        PlayerCluster cluster = blobs[0].cluster;
        cluster.Jump(Vector2.up, 1f);
        cluster.Jump(Vector2.up, 1f);

        cluster.rb.velocity = Vector2.zero;
        cluster.Jump(-Vector2.up, 1f);
        // Downward dash: -force × downwardsFactor × size 2.
        Assert.Equal(-cluster.force * cluster.downwardsFactor * 2, cluster.rb.velocity.y, 3);

        // Too soon after the last dash the sideways swipe is used up without a push.
        cluster.rb.velocity = Vector2.zero;
        cluster.Jump(Vector2.right, 1f);
        Assert.Equal(0f, cluster.rb.velocity.x, 3);
        // Once swipeDelay has passed, a sideways swipe pushes with force × sidewaysFactor × size
        // 2.
        EngineHost.StepSeconds(cluster.swipeDelay + 0.1f);
        cluster.rb.velocity = Vector2.zero;
        cluster.Jump(Vector2.right, 1f);
        Assert.Equal(cluster.force * cluster.sidewaysFactor * 2, cluster.rb.velocity.x, 3);
    }

    [Fact]
    public void ClustersMergeAndAClusterOfOneDissolves()
    {
        Start();
        Player[] blobs = Blobs(4);
        Touch(blobs[0], blobs[1]);
        Touch(blobs[2], blobs[3]);
        PlayerCluster second = blobs[2].cluster;
        scene.Run(1);

        // A contact between members of two clusters merges them. The second cluster object is
        // destroyed and every blob reports size 4.
        Touch(blobs[1], blobs[3]);
        scene.Run(1);
        Assert.False(second);
        Assert.Equal(4, blobs[3].size);

        PlayerCluster cluster = blobs[0].cluster;
        // Split clears each blob's cluster at once. The cluster object and the camera's entry for
        // it are gone one frame later.
        cluster.Split();
        Assert.All(blobs, b => Assert.Null(b.cluster));
        scene.Run(1);
        Assert.False(cluster);
        Assert.Empty(Layout.Get<List<PlayerCluster>>(Object.FindObjectsOfType<AdvancedCamera>()[0], "currentClusters"));
    }
}
