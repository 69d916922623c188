/*
 * Tests TimeManager slow motion and pause, MusicManager states, and components that post sounds,
 * watching audio calls in Log and events. Time changes are tweened over frames, so most checks
 * come after a run of frames through scene.Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimeAndMusicTests : GameTest
{
    [Fact]
    public void SlowMotionTweensDownAndUpAndSetsTheCameraDistance()
    {
        Start();
        TimeManager time = Core<TimeManager>();
        AdvancedCamera cam = Toolbox.FindComponent<AdvancedCamera>();

        time.ActivateSlowmotion();
        scene.Run(30);
        Assert.Equal(0.25f, Time.timeScale, 3);
        Assert.Equal(3.5f, cam.cameraMinDistance, 3);
        // After 30 frames, slow motion has settled at time scale 0.25 and the camera's minimum
        // distance at 3.5, and the SlowMotion RTPC has received 0.25.
        Assert.Contains("SetRTPCValue(SlowMotion, 0.25)", Log);

        time.DeactivateSlowmotion();
        scene.Run(60);
        Assert.Equal(1f, Time.timeScale, 3);
        // Leaving slow motion restores time scale 1 and minimum distance 8 within 60 frames.
        Assert.Equal(8f, cam.cameraMinDistance, 3);
    }

    [Fact]
    public void PauseFreezesTimeAndResumeReturnsToTheStateBefore()
    {
        Start();
        TimeManager time = Core<TimeManager>();
        time.ActivateSlowmotion();
        scene.Run(2);
        // Two frames into the tween, the scale is already below 1.
        float tweening = Time.timeScale;

        time.PauseGame();
        scene.Run(20);
        Assert.Equal(0f, time.GetTimeScale());

        time.ResumeGame();
        // Resuming restores scale 1 at once, a second call changes nothing, and the interrupted
        // tween then goes on to 0.25.
        time.ResumeGame();
        Assert.Equal(1f, Time.timeScale);
        scene.Run(30);
        Assert.Equal(0.25f, Time.timeScale, 3);
        Assert.True(tweening < 1f);

        time.PauseGame();
        time.ResumeGame();
        // Pausing and resuming once the scale has settled returns it to 0.25, with fixedDeltaTime
        // at 0.005.
        Assert.Equal(0.25f, Time.timeScale, 3);
        Assert.Equal(0.005f, Time.fixedDeltaTime, 4);
    }

    [Fact]
    public void SlowMotionStartsOnlyFromRealtimeAndStopsOnlyFromSlowMotionUnlessForced()
    {
        Start();
        TimeManager time = Core<TimeManager>();
        // Deactivating while in real time does nothing, so no SlowMotion RTPC is set.
        time.DeactivateSlowmotion();
        scene.Run(5);
        Assert.DoesNotContain("SetRTPCValue(SlowMotion", Log);

        time.ActivateSlowmotion();
        scene.Run(2);
        // A deactivation two frames into the tween is ignored, and the scale still settles at
        // 0.25.
        time.DeactivateSlowmotion();
        scene.Run(30);
        Assert.Equal(0.25f, Time.timeScale, 3);

        time.ActivateSlowmotion();
        // A forced deactivation works mid-tween, and the activation right after it has no effect:
        // the scale ends at 1.
        time.DeactivateSlowmotion(true);
        time.ActivateSlowmotion();
        scene.Run(100);
        Assert.Equal(1f, Time.timeScale, 3);
    }

    [Fact]
    public void MusicStatesDenyARepeatAndReturnToTheDefault()
    {
        Start();
        MusicManager music = Core<MusicManager>();

        music.Request(MusicManager.MusicState.Explore);
        music.SetDefaultMusicState(MusicManager.MusicState.Explore);
        // The second attack request repeats the current state and is denied, so SetState Attack is
        // logged once.
        music.RequestAttack();
        music.RequestAttack();
        Assert.Equal(1, Log.Split('\n').Count(l => l.Contains("SetState(InGame, Attack)")));

        // RequestDefault returns to Explore and logs Explore_01 a second time; repeating it while
        // already there logs nothing more.
        music.RequestDefault();
        Assert.Equal(MusicManager.MusicState.Explore, music.state);
        Assert.Equal(2, Log.Split('\n').Count(l => l.Contains("SetState(InGame, Explore_01)")));
        music.RequestDefault();
        Assert.Equal(2, Log.Split('\n').Count(l => l.Contains("SetState(InGame, Explore_01)")));

        music.Request(MusicManager.MusicState.ScoreGood);
        Assert.Contains("SetState(InGame, GoodScore)", Log);
        // The stinger posts a trigger but leaves the state at ScoreGood.
        music.TriggerStingerScoreAwesome();
        Assert.Contains("PostTrigger(AwesomeScore", Log);
        Assert.Equal(MusicManager.MusicState.ScoreGood, music.state);
    }

    [Fact]
    public void MusicStartsOnceAndStopsOnce()
    {
        Start();
        MusicManager music = Core<MusicManager>();
        music.StartMusic();
        // Starting the music right after Start posts no play event.
        Assert.DoesNotContain("Play_In_Game_Music", events);

        music.StopMusic();
        music.StopMusic();
        // Stopping twice posts one stop event; starting again afterwards posts one play event.
        Assert.Single(events, e => e == "Stop_In_Game_Music");
        music.StartMusic();
        Assert.Single(events, e => e == "Play_In_Game_Music");
    }

    [Fact]
    public void SoundTriggersRequestMusicAndPostTheirEvents()
    {
        Start();
        GameObject go = ExampleScene.Inactive("Sounds");
        var request = go.AddComponent<RequestMusicOnStart>();
        request.music = MusicManager.MusicState.Tutorial;
        var onStart = go.AddComponent<TriggerSoundEventOnStart>();
        ExampleScene.Set(onStart, "eventName", "Play_Ambience");
        ExampleScene.Set(onStart, "delay", 0.5f);
        var onCollision = go.AddComponent<TriggerSoundEventOnCollision>();
        ExampleScene.Set(onCollision, "eventName", "Play_Bump");
        var loop = go.AddComponent<PersistentAudioLoop>();
        loop.startEvent = "Play_Loop";
        loop.stopEvent = "Stop_Loop";
        go.SetActive(true);

        scene.Run(2);
        Assert.Equal(MusicManager.MusicState.Tutorial, Core<MusicManager>().currentDefaultState);
        Assert.Contains("Play_Loop", events);
        // After 2 frames the 0.5 s delay has not yet passed; after 25 more frames it has.
        Assert.DoesNotContain("Play_Ambience", events);
        scene.Run(25);
        Assert.Contains("Play_Ambience", events);

        var stranger = new GameObject("Stranger").AddComponent<Collider>();
        EngineHost.Trigger(go.GetComponent<Collider>(), stranger);
        // Contacts with an untagged collider post nothing; once it is tagged Player, a trigger and
        // a collision each post Play_Bump.
        Assert.DoesNotContain("Play_Bump", events);
        stranger.tag = "Player";
        EngineHost.Trigger(go.GetComponent<Collider>(), stranger);
        EngineHost.Collide(go.GetComponent<Collider>(), stranger);
        Assert.Equal(2, events.Count(e => e == "Play_Bump"));

        Object.Destroy(go);
        // Unity destroys the object at the end of the frame, so a frame runs before the test looks
        // for Stop_Loop.
        scene.Run(1);
        Assert.Contains("Stop_Loop", events);
    }
}
