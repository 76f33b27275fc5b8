using UnityEngine;
using Mirror;
using System.Collections.Generic;
using System;

/// <summary>
/// Player record synced by Mirror. Name and party-owner flag change only on the server and reach
/// clients through SyncVar hooks.
/// </summary>
public class HQPlayerBak : NetworkBehaviour
{
    [SyncVar(hook=nameof(ClientHandleDisplayNameUpdated))]
    private string playerName;
    [SyncVar(hook=nameof(AuthorityHandleIsPartyOwnerUpdated))]
    private bool isPartyOwner;

    public static Action<HQPlayerBak> ClientOnInfoUpdated;
    public static Action<bool> AuthorityIsPartyOwnerUpdated;


    public string GetPlayerName()
    {
        return playerName;
    }

    public bool GetPartyOwner()
    {
        return isPartyOwner;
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

    /// <summary>
    /// Scans the scene on each call. Returns null until the locally owned player has spawned.
    /// </summary>
    public static HQPlayerBak GetMyPlayer()
    {
        foreach (HQPlayerBak player in FindObjectsOfType<HQPlayerBak>())
        {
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

        // On a host this returns early, so only client-only instances add themselves to Players
        // here.
        if(NetworkServer.active) { return; }

        
        DontDestroyOnLoad(gameObject);

        ((HQNetworkManagerBak)NetworkManager.singleton).Players.Add(this);
    }

    public override void OnStopClient()
    {
        base.OnStopClient();

        ClientOnInfoUpdated?.Invoke(this);

        // ClientOnInfoUpdated fires on every stop. The removal below matches the client-only add
        // in OnStartClient.
        if(!isClientOnly) { return; }

        ((HQNetworkManagerBak)NetworkManager.singleton).Players.Remove(this);
        ClientOnInfoUpdated?.Invoke(this);
    }

    private void ClientHandleDisplayNameUpdated(string oldValue, string newValue)
    {
        ClientOnInfoUpdated?.Invoke(this);
    }

    private void AuthorityHandleIsPartyOwnerUpdated(bool oldValue, bool newValue)
    {
        // The hook runs on every client, but only the owning client passes the change on.
        if (!hasAuthority) { return; }

        AuthorityIsPartyOwnerUpdated?.Invoke(newValue);
    }
}
