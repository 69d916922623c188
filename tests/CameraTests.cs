/*
 * Drives the camera scripts through the engine host and checks where they settle. It covers
 * AdvancedCamera's choice of focus and its zoom, GroupFollowCamera framing the blobs, parallax,
 * shake and sway, and the intro and cut-scene rigs that move along CameraWayPoint objects. Each
 * test starts the example level first. Most then make bodies kinematic, so only camera code moves
 * anything, and step enough frames for the smoothing to settle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void TheCameraFocusesOnTheLastSwipedThenTheLargestClusterThenTheHighestBlobAndZooms()
    {
        Start();
        AdvancedCamera cam = Toolbox.FindComponent<AdvancedCamera>();
        Player a = scene.players[0], b = scene.players[1];
        // Kinematic bodies stay where they are put, so the positions set below are the targets the
        // camera should settle on after 200 steps.
        foreach (Player p in scene.players) p.rb.isKinematic = true;
        a.transform.position = new Vector3(-4, 2, 0);
        b.transform.position = new Vector3(30, -2, 0);

        EngineHost.Step(200);
        Assert.True(Vector2.Distance(cam.transform.position, a.transform.position) < 0.1f);
        // Zoom traced for blob a at y=2: the distance 2+10=12 is clamped between cameraMinDistance
        // and 50 and negated as the camera's local z, then compared to one decimal.
        Assert.Equal(-Mathf.Clamp(2 + 10, cam.cameraMinDistance, 50), Camera.main.transform.localPosition.z, 1);

        // A swipe target outranks the other rules, so the far blob b takes the focus even though a
        // was focused before.
        cam.SetLastlySwipedTarget(b.gameObject);
        EngineHost.Step(200);
        Assert.True(Vector2.Distance(cam.transform.position, b.transform.position) < 0.1f);

        // With the swipe target cleared, merging a and b makes their cluster the largest group.
        // The cluster and both blobs are pinned at one point, so the expected focus is
        // unambiguous.
        cam.SetLastlySwipedTarget(null);
        EngineHost.Collide(ExampleScene.Body(a), ExampleScene.Body(b));
        PlayerCluster cluster = a.cluster;
        cluster.rb.isKinematic = true;
        cluster.transform.position = new Vector3(0, 6, 0);
        a.transform.position = b.transform.position = cluster.transform.position;
        EngineHost.Step(200);
        Assert.True(Vector2.Distance(cam.transform.position, cluster.transform.position) < 0.1f);

        // With maxCameraDistanceBetweenBlobs at zero the focus stays on the cluster position,
        // which is also where the highest blob sits.
        ExampleScene.Set(cam, "maxCameraDistanceBetweenBlobs", 0f);
        EngineHost.Step(200);
        Assert.True(Vector2.Distance(cam.transform.position, cluster.transform.position) < 0.1f);
    }

    [Fact]
    public void GroupFollowCameraFramesAllBlobs()
    {
        Start();
        foreach (Player p in scene.players) p.rb.isKinematic = true;
        // The rig is built inactive and only activated once its camera child exists, so the camera
        // is there when the rig starts.
        GameObject rig = ExampleScene.Inactive("GroupRig");
        rig.AddComponent<GroupFollowCamera>();
        Layout.Child(rig, "Camera").AddComponent<Camera>();
        rig.SetActive(true);

        EngineHost.Step(200);

        // Traced: with both blobs at their start points the rig centres on y=-1.5 and sits 15
        // back. Spreading them 24 apart pulls it back to 22, and destroying one returns it to 15.
        Assert.True(Vector2.Distance(rig.transform.position, new Vector2(0, -1.5f)) < 0.05f);
        Assert.Equal(-15f, rig.GetComponentInChildren<Camera>().transform.localPosition.z, 1);

        scene.players[1].transform.position = scene.players[0].transform.position + new Vector3(24, 0, 0);
        EngineHost.Step(200);
        Assert.Equal(-22f, rig.GetComponentInChildren<Camera>().transform.localPosition.z, 1);
        Object.Destroy(scene.players[1].gameObject);
        EngineHost.Step(200);
        Assert.Equal(-15f, rig.GetComponentInChildren<Camera>().transform.localPosition.z, 1);
    }

    [Fact]
    public void ParallaxFollowsTheCameraByItsStrengthShakeRemovesItselfAndSideToSideSways()
    {
        Start();
        var layer = new GameObject("Layer");
        layer.transform.position = new Vector3(0, 0, 5);
        var parallax = layer.AddComponent<Parallax>();
        // An offsetStrength of 50 makes the layer follow half of the camera's x while its own z of
        // 5 is kept.
        parallax.offsetStrength = 50;
        var shake = Camera.main.gameObject.AddComponent<CameraShake>();
        var side = new GameObject("Swaying").AddComponent<SideToSide>();
        side.speed = 0.1f;
        side.maxDistance = 0.05f;
        Transform rig = Toolbox.FindComponent<AdvancedCamera>().transform;
        Vector3 camStart = Camera.main.transform.position;

        EngineHost.Step(2);
        rig.position += new Vector3(4, 0, 0);
        EngineHost.Step();

        Vector3 camera = Camera.main.transform.position;
        Assert.Equal(camera.x * 0.5f, layer.transform.position.x, 2);
        Assert.Equal(5f, layer.transform.position.z);
        // The shake component has destroyed itself within these three steps, so the engine's null
        // check fails.
        Assert.False(shake);
        EngineHost.StepSeconds(0.3f);
        // The swaying object moves right first, staying within its 0.05 limit at 0.3 s, and has
        // swung left past -0.03 by 1.5 s.
        Assert.InRange(side.transform.position.x, 0.02f, 0.05f);
        EngineHost.StepSeconds(1.2f);
        Assert.True(side.transform.position.x < -0.03f);
    }

    /// <summary>
    /// Builds one waypoint: its position, its travel time, the music state tied to it and any audio
    /// events it posts.
    /// </summary>
    CameraWayPoint Waypoint(Vector3 position, float time, MusicManager.MusicState music, params string[] events)
    {
        var waypoint = new GameObject("CameraWayPoint").AddComponent<CameraWayPoint>();
        waypoint.transform.position = position;
        waypoint.time = time;
        waypoint.musicState = music;
        waypoint.wwiseEvents.AddRange(events);
        return waypoint;
    }

    [Fact]
    public void TheIntroMovesAlongItsWaypointsWithMusicThenSavesAndLoadsTheFirstLevel()
    {
        Start();
        GameObject intro = ExampleScene.Inactive("Intro");
        var startUp = intro.AddComponent<CameraStartUp>();
        startUp.waypoints = new[]
        {
            Waypoint(new Vector3(0, 0, 0), 0.5f, MusicManager.MusicState.Menu, "Play_WP0"),
            Waypoint(new Vector3(5, 0, 0), 1f, MusicManager.MusicState.Intro, "Play_Intro_Whoosh"),
            Waypoint(new Vector3(5, 2, 0), 0.5f, MusicManager.MusicState.NoMusic),
            Waypoint(new Vector3(5, 4, 0), 0.5f, MusicManager.MusicState.NoMusic, "Play_WP3"),
        };
        intro.SetActive(true);

        // After 35 frames only the first waypoint's Menu state and event have fired. The later
        // events arrive only as the intro moves on to their waypoints.
        scene.Run(35);
        Assert.Contains("SetState(InGame, Menu)", Log);
        Assert.Equal(new[] { "Play_WP0" }, events.Where(e => e.StartsWith("Play_WP") || e == "Play_Intro_Whoosh"));
        scene.Run(60);
        Assert.True(intro.transform.position.x > 4.5f);
        Assert.Contains("SetState(InGame, IntroScene)", Log);
        Assert.Contains("Play_Intro_Whoosh", events);
        Assert.DoesNotContain("Play_WP3", events);
        scene.Run(60);
        Assert.Contains("Play_WP3", events);

        // Finishing the intro clears firstTimePlaying in saved progress at once, and the first
        // game level is loaded 2.5 seconds later.
        Assert.False(GameProgress.Load().firstTimePlaying);
        EngineHost.StepSeconds(2.5f);
        Assert.Equal(GameController.GameSceneToGlobalIndex(0), Application.loadedLevel);
    }

    [Fact]
    public void TheCutSceneEasesBackToItsStart()
    {
        Start();
        GameObject cut = ExampleScene.Inactive("CutScene");
        cut.transform.position = new Vector3(1, 1, 0);
        var cutScene = cut.AddComponent<CameraCutScene>();
        // The rig passes x=5 at its single waypoint within 0.6 s. It then uses timeToGoBack of one
        // second to return near its start at (1,1).
        cutScene.timeToGoBack = 1f;
        cutScene.waypoints = new[] { Waypoint(new Vector3(6, 1, 0), 0.5f, MusicManager.MusicState.NoMusic) };
        cut.SetActive(true);
        // Kept through the level load it starts after the last waypoint, as the camera it moves.
        Object.DontDestroyOnLoad(cut);

        EngineHost.StepSeconds(0.6f);
        Assert.True(cut.transform.position.x > 5f);
        EngineHost.StepSeconds(1.2f);
        Assert.True(Vector2.Distance(cut.transform.position, new Vector2(1, 1)) < 0.1f);
    }
}
