using UnityEngine;

/// <summary>
/// Keeps the active checkpoint of the level; the first blob gets a default one, and after the last
/// blob dies the active checkpoint respawns blobs.
/// </summary>
public class CheckpointManager : MonoBehaviour
{
    private Checkpoint activeCheckpoint;

    void Start()
    {
        Toolbox.FindRequiredComponent<PlayerManager>().onLastPlayerDeath += HandleLastPlayerDeath;
        Toolbox.FindRequiredComponent<GameController>().onLoadLevelBegin += HandleLoadLevelBegin;
    }

    /// <summary>
    /// Only the first blob of a level makes one; later blobs find a checkpoint already active.
    /// </summary>
    public void CreateDefaultCheckpoint(Player player)
    {
        if (activeCheckpoint)
            return;

        GameObject prefab = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("Checkpoint");
        GameObject go = Instantiate(prefab, player.transform.position, Quaternion.identity) as GameObject;
        Checkpoint checkpoint = go.GetComponent<Checkpoint>();
        checkpoint.isDefaultCheckpoint = true;
        SetActiveCheckpoint(checkpoint);
    }

    public void SetActiveCheckpoint(Checkpoint checkpoint)
    {
        activeCheckpoint = checkpoint;
    }

    private void HandleLastPlayerDeath(Player player)
    {
        if (activeCheckpoint)
            activeCheckpoint.Respawn();
    }

    private void HandleLoadLevelBegin(int globalSceneIndex)
    {
        activeCheckpoint = null;
    }
}
