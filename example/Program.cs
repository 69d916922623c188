using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the example level: a swipe makes a blob jump, two blobs merge, a coin is picked up and the
/// blobs reach the win zone; the progress is saved in PlayerPrefs.txt beside the program.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt");
        Debug.Log("== Boot: game level 0");
        ExampleScene scene = ExampleScene.Start(prefs);
        scene.Run(20);

        Player first = scene.players[0], second = scene.players[1];
        Debug.Log("== Swipe up on " + first.name);
        scene.Swipe(first, new Vector2(0, 300));
        for (int i = 0; i < 5; i++)
        {
            Debug.LogFormat("height {0:F2}, velocity {1}", first.transform.position.y, first.rb.velocity);
            scene.Run(3);
        }
        scene.Run(120);

        Debug.Log("== The blobs touch");
        EngineHost.Collide(ExampleScene.Body(first), ExampleScene.Body(second));
        scene.Run(2);
        Debug.LogFormat("cluster of {0}", first.cluster ? first.cluster.size : 1);

        Debug.Log("== A blob picks up the coin");
        EngineHost.Trigger(scene.coin.GetComponent<Collider2D>(), ExampleScene.Body(first));
        scene.Run(2);

        Debug.Log("== The blobs reach the win zone");
        foreach (Player player in scene.players)
            EngineHost.Trigger(scene.winFade.GetComponent<Collider2D>(), ExampleScene.Body(player));
        scene.Run(150);

        Debug.Log(scene.dataManager.gameProgress.ToString());
        Debug.Log(scene.dataManager.gameProgress.inventory.ToString());
    }
}
