// Stand-ins for the other machines of a game, in this process: a remote client that joins the host
// running here, and a remote host listening at an address. Started by the example or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Another player's client. Its player acts through its public Request… methods.
    /// </summary>
    public class RemoteClient
    {
        private readonly NetworkConnection connection = new NetworkConnection(false);

        public GameObject player => connection.identity?.gameObject;

        /// <summary>
        /// Joins the host running here; false when no server runs.
        /// </summary>
        public bool Join()
        {
            if (!NetworkServer.active)
            {
                return false;
            }

            NetworkManager.singleton.OnServerAddPlayer(connection);
            return true;
        }

        public void Leave()
        {
            NetworkManager.singleton.OnServerDisconnect(connection);
        }
    }

    /// <summary>
    /// A host on another machine. It accepts clients and spawns its own player and theirs.
    /// </summary>
    public static class RemoteHost
    {
        private static readonly Dictionary<string, Action<GameObject>> hosts = new Dictionary<string, Action<GameObject>>();

        /// <summary>
        /// Listens at the address; hostSide does the host's own part for its player once that player
        /// has spawned on a connecting client.
        /// </summary>
        public static void Listen(string address, Action<GameObject> hostSide)
        {
            hosts[address] = hostSide;
        }

        internal static bool IsListening(string address)
        {
            return hosts.ContainsKey(address);
        }

        internal static void SpawnHostPlayer(string address, GameObject hostPlayer)
        {
            NetworkLoop.Spawn(hostPlayer, null);
            hosts[address](hostPlayer);
        }
    }
}
