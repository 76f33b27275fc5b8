// Stand-in for Mirror's networked components, in one process with no sockets. Own code written from
// the game's calls.
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// One end of a connection between a client and a server; identity is its player.
    /// </summary>
    public class NetworkConnection
    {
        /// <summary>
        /// True for this machine's own client connection.
        /// </summary>
        internal readonly bool isLocal;

        internal NetworkConnection(bool isLocal)
        {
            this.isLocal = isLocal;
        }

        public NetworkIdentity identity { get; internal set; }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        internal bool isServer;
        internal bool isClient;
        internal bool isLocalPlayer;
        internal bool hasAuthority;
        internal NetworkConnection connectionToClient;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkIdentity identity => GetComponent<NetworkIdentity>();

        public bool isServer => identity.isServer;
        public bool isClientOnly => identity.isClient && !identity.isServer;
        public bool isLocalPlayer => identity.isLocalPlayer;
        public bool hasAuthority => identity.hasAuthority;
        public NetworkConnection connectionToClient => identity.connectionToClient;

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }

        /// <summary>
        /// Spawns a server-made object on every client, owned by no one.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            NetworkLoop.Spawn(obj, null);
        }
    }
}
