/*
 * Tracks the players that are alive and counts spawns and deaths since the last reset, raising an
 * event on each spawn, on each death and when the last tracked player dies. Registering a spawn
 * adds the player and subscribes to its death event, and that event feeds back into
 * RegisterPlayerDeath, which removes and unsubscribes it. When the GameController begins loading a
 * level, every subscription is dropped, the list is cleared and both counters go back to zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    private readonly bool DEBUG_ENABLED = false;

    public Action<Player> onPlayerSpawned;
    public Action<Player> onPlayerDeath;
    public Action<Player> onLastPlayerDeath;
    
    public int playersSpawned { get; protected set; }
    public int playersDied { get; protected set; }
    
    protected List<Player> players = new List<Player>();
    
    private void Awake()
    {
        ResetPlayerCounters();
    }
    
    private void Start()
    {
        Toolbox.FindRequiredComponent<GameController>().onLoadLevelBegin += HandleLoadLevelBegin;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later changes and any edits they
    /// make affect this manager.
    /// </summary>
    public List<Player> GetPlayers()
    {
        return players;
    }
    
    public void ResetPlayerCounters()
    {
        playersSpawned = 0;
        playersDied = 0;
    }
    
    public void RegisterPlayerSpawned(Player player)
    {
        players.Add(player);
        playersSpawned++;
        if (onPlayerSpawned != null) onPlayerSpawned(player);
        player.onDeath += HandlePlayerDeath;
    }
    
    public void RegisterPlayerDeath(Player player)
    {
        players.Remove(player);
        player.onDeath -= HandlePlayerDeath;
        playersDied++;
        if (onPlayerDeath != null) onPlayerDeath(player);
        // With two players spawned, the first death leaves one and raises only onPlayerDeath; the
        // second leaves zero and also raises onLastPlayerDeath with that player.
        if (players.Count == 0)
        {
            if (onLastPlayerDeath != null) onLastPlayerDeath(player);
        }
    }
    
    private void HandlePlayerDeath(BaseCharacter character)
    {
        // This handler is subscribed only on Player instances, so the cast holds.
        Player player = (Player)character;
        RegisterPlayerDeath(player);
    }
    
    private void HandleLoadLevelBegin(int globalSceneIndex)
    {
        Reset();
    }
    
    private void Reset()
    {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerManager] Reset()");
        // Unsubscribing before clearing keeps players from this level from calling back into the
        // manager later.
        foreach(Player player in this.players)
        {
            player.onDeath -= HandlePlayerDeath;
        }
        this.players.Clear();
        ResetPlayerCounters();
    }
}
