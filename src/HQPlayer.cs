/*
 * Networked player record built on Mirror. Its name, party-owner and ready flags are SyncVars
 * written only on the server, either through [Server] setters or through Commands that the owning
 * client sends via the Request methods. Each SyncVar hook runs on clients when the value changes
 * and raises a static callback for UI code. A pure client adds itself to HQNetworkManager's
 * Players list on start, keeps the object across scene loads, and removes itself on stop.
 */
using UnityEngine;
using Mirror;
using System.Collections.Generic;
using System;

public class HQPlayer : NetworkBehaviour
{
    [SyncVar(hook=nameof(ClientHandleDisplayNameUpdated))]
    private string playerName;
    [SyncVar(hook=nameof(AuthorityHandleIsPartyOwnerUpdated))]
    private bool isPartyOwner;
    [SyncVar(hook=nameof(ClientHandleReadyToStartUpdated))]
    private bool isReadyToStart;

    public static Action<HQPlayer> ClientOnInfoUpdated;
    public static Action<bool> AuthorityIsPartyOwnerUpdated;
    public static event Action ClientOnDisplayNameUpdated;
    public static event Action ClientOnReadyToStartUpdated;


    public string GetPlayerName()
    {
        return playerName;
    }

    public bool GetPartyOwner()
    {
        return isPartyOwner;
    }

    public bool GetReadyToStart()
    {
        return isReadyToStart;
    }

    /// <summary>
    /// Asks the server to set this player's ready flag; clients see it through the SyncVar hook.
    /// </summary>
    public void RequestSetIsReady(bool isReady)
    {
        CmdSetIsReady(isReady);
    }

    /// <summary>
    /// Asks the server to rename this player; clients see it through the SyncVar hook.
    /// </summary>
    public void RequestSetPlayerName(string playerName)
    {
        CmdSetPlayerName(playerName);
    }

    [Command]
    private void CmdSetIsReady(bool isReady)
    {
        isReadyToStart = isReady;
    }

    [Command]
    private void CmdSetPlayerName(string playerName)
    {
        SetPlayerName(playerName);
    }

    [Server]
    public void SetPlayerName(string playerName)
    {
        this.playerName = playerName;
    }

    [Server]
    public void SetPartyOwner(bool isOwner)
    {
        isPartyOwner = isOwner;
    }

    public static HQPlayer GetMyPlayer()
    {
        foreach (HQPlayer player in FindObjectsOfType<HQPlayer>())
        {
            // hasAuthority is true only on the owning client, so this returns the local player, or
            // null if that player has not spawned yet.
            if (player.hasAuthority)
            {
                return player;
            }
        }

        return null;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // On a host the server is active, so the client-side list registration and
        // DontDestroyOnLoad below are skipped.
        if(NetworkServer.active) { return; }

        
        DontDestroyOnLoad(gameObject);

        ((HQNetworkManager)NetworkManager.singleton).Players.Add(this);
    }

    public override void OnStopClient()
    {
        base.OnStopClient();

        // Listeners are notified before the isClientOnly check. On a host they get one call. On a
        // pure client they get two, the second after the list has shrunk.
        ClientOnInfoUpdated?.Invoke(this);

        if(!isClientOnly) { return; }

        ((HQNetworkManager)NetworkManager.singleton).Players.Remove(this);
        ClientOnInfoUpdated?.Invoke(this);
    }

    private void ClientHandleDisplayNameUpdated(string oldValue, string newValue)
    {
        ClientOnInfoUpdated?.Invoke(this);
        ClientOnDisplayNameUpdated?.Invoke();
    }

    private void ClientHandleReadyToStartUpdated(bool oldValue, bool newValue)
    {
        ClientOnReadyToStartUpdated?.Invoke();
    }

    private void AuthorityHandleIsPartyOwnerUpdated(bool oldValue, bool newValue)
    {
        // The hook fires on every client, but only the owning client raises
        // AuthorityIsPartyOwnerUpdated, so it always reports the local player's status.
        if (!hasAuthority) { return; }

        AuthorityIsPartyOwnerUpdated?.Invoke(newValue);
    }
}
