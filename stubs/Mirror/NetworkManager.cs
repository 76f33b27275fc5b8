// Stand-in for Mirror's NetworkManager, in one process with no sockets. Own code written from the
// game's calls: hosting, joining a remote host started by the example or a test, and the virtual
// callbacks HQNetworkManager overrides.
using UnityEngine;

namespace Mirror
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }

        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        private void Awake()
        {
            singleton = this;
        }

        private void OnDestroy()
        {
            NetworkLoop.Shutdown();
            NetworkServer.active = false;
            if (singleton == this)
            {
                singleton = null;
            }
        }

        /// <summary>
        /// The network update, once a frame.
        /// </summary>
        private void Update()
        {
            NetworkLoop.Update();
        }

        /// <summary>
        /// Starts the server and this machine's client; the host's player is added before
        /// OnClientConnect.
        /// </summary>
        public void StartHost()
        {
            NetworkServer.active = true;
            NetworkLoop.clientConnection = new NetworkConnection(true);
            OnServerAddPlayer(NetworkLoop.clientConnection);
            OnClientConnect(NetworkLoop.clientConnection);
        }

        /// <summary>
        /// Connects to a remote host listening at networkAddress, which sends its own player before
        /// this client's; anywhere else the connection fails in the next frame.
        /// </summary>
        public void StartClient()
        {
            var connection = new NetworkConnection(true);
            NetworkLoop.clientConnection = connection;
            if (!RemoteHost.IsListening(networkAddress))
            {
                NetworkLoop.NextFrame(() =>
                {
                    NetworkLoop.clientConnection = null;
                    OnClientDisconnect(connection);
                });
                return;
            }

            RemoteHost.SpawnHostPlayer(networkAddress, Instantiate(playerPrefab));
            NetworkLoop.Spawn(Instantiate(playerPrefab), connection);
            OnClientConnect(connection);
        }

        public void StopHost()
        {
            StopClient();
            OnStopServer();
            NetworkServer.active = false;
        }

        /// <summary>
        /// Destroys this client's objects, their OnStopClient first, then disconnects.
        /// </summary>
        public void StopClient()
        {
            NetworkConnection connection = NetworkLoop.clientConnection;
            NetworkLoop.Shutdown();
            OnStopClient();
            OnClientDisconnect(connection);
        }

        /// <summary>
        /// Makes the connection's player from playerPrefab and spawns it.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            NetworkLoop.Spawn(Instantiate(playerPrefab), conn);
        }

        /// <summary>
        /// Destroys the leaving connection's player.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkLoop.Unspawn(conn.identity);
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnStopClient()
        {
        }
    }
}
