/*
 * Spawns playerObjects at this position every spawnRate seconds by chaining coroutines until count
 * reaches unitToSpawn. An on-screen button spawns more, and ReloadLevel loads scene 0.
 */
using UnityEngine;
using System.Collections;

public class SpawnMultiplePlayers : MonoBehaviour
{
    public GameObject playerObjects;
    private GameObject player;
    [Range(0,20)]
    public int unitToSpawn = 3;
    [Range(0.1f,10f)]
    public float spawnRate = 1f;

    int count;

    void Start ()
    {
        StartCoroutine(ISpawnPlayer());
    }

    private IEnumerator ISpawnPlayer()
    {
        yield return new WaitForSeconds(spawnRate);

        SpawnPlayer();

        // Checked after spawning, so at least one unit appears even with unitToSpawn 0, and manual
        // spawns also raise count.
        if(count < unitToSpawn)
        {
            StartCoroutine(ISpawnPlayer());
        }
    }

    void SpawnPlayer()
    {
        Instantiate (playerObjects, transform.position ,Quaternion.identity);
        count += 1;
    }

    void OnGUI()
     {
         //* SPAWN PLAYER *//

        if(GUI.Button(new Rect(10, 10, 100, 30), "Spawn"))
         {
             SpawnPlayer();
         }
     }

    public void ReloadLevel()
    {
        Application.LoadLevel(0);
    }
}
