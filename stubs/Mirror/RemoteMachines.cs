// Stand-ins for the other machines of a game, in this process: a remote client that joins the host
// running here, and a remote host listening at an address. Started by the example or a test.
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
    /// A host on another machine. It accepts clients and spawns nothing but their players.
    /// </summary>
    public static class RemoteHost
    {
        private static readonly HashSet<string> addresses = new HashSet<string>();

        public static void Listen(string address)
        {
            addresses.Add(address);
        }

        internal static bool IsListening(string address)
        {
            return addresses.Contains(address);
        }
    }
}
