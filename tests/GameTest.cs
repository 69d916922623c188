using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine afresh on the example's level, with its own PlayerPrefs file, and
/// hears the events AudioManager posts and the lines the log prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    protected readonly List<string> events = new List<string>();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected ExampleScene scene;

    protected GameTest()
    {
        Console.SetOut(log);
    }

    protected ExampleScene Start()
    {
        scene = ExampleScene.Start(prefsPath);
        scene.core.GetComponent<AudioManager>().onTriggerEvent += (name, emitter) => events.Add(name);
        scene.Run(5);
        return scene;
    }

    protected string Log { get { return log.ToString(); } }

    /// <summary>Holds the blobs still and puts the first one far below the view.</summary>
    protected Player FirstBlobBelowTheView(float y)
    {
        foreach (Player p in scene.players) p.rb.isKinematic = true;
        Player blob = scene.players[0];
        blob.transform.position = new Vector3(0, y, 0);
        return blob;
    }

    protected T Core<T>() where T : Component { return scene.core.GetComponent<T>(); }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset(null);
        File.Delete(prefsPath);
    }
}
