/*
 * Extends the Mirror network manager to keep a server-side list of HQPlayer components in join
 * order and to raise static events that menus listen to. Each added player is named by its
 * position in the list, and the first one becomes party owner. Client connect and disconnect, plus
 * server-side player removal, are passed on as events. The list is emptied whenever the server or
 * the client stops.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HQNetworkManager : NetworkManager
{

    public List<HQPlayer> Players { get; }= new List<HQPlayer>();

    public static event Action ClientOnConnected;
    public static event Action ClientOnDisconnected;
    public static event Action<HQPlayer> ServerOnClientDisconnected;

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        base.OnServerAddPlayer(conn);
        // The base call creates the player object for the connection, so its identity is available
        // from here on.
        HQPlayer player = conn.identity.GetComponent<HQPlayer>();

        Players.Add(player);


        // Example: the third player to join is named "Player 3" and is not party owner.
        player.SetPlayerName($"Player {Players.Count}");
        player.SetPartyOwner(Players.Count == 1);
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        // A connection that closes before its player is added has no identity.
        if (conn.identity != null && conn.identity.TryGetComponent<HQPlayer>(out HQPlayer player))
        {
            Players.Remove(player);
            // The player is removed before the event fires, so listeners see the updated list.
            ServerOnClientDisconnected?.Invoke(player);
        }

        // The identity is read before the base handling, which tears down the connection's player.
        base.OnServerDisconnect(conn);
    }

    public override void OnStopServer()
    {
        Players.Clear();
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        base.OnClientConnect(conn);

        ClientOnConnected?.Invoke();
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        base.OnClientDisconnect(conn);

        ClientOnDisconnected?.Invoke();
    }

    public override void OnStopClient()
    {
        Players.Clear();
    }
}
