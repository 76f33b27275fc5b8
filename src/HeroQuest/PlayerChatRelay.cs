using UnityEngine;
using Mirror;

namespace HeroQuest
{
    /// <summary>
    /// Used for relaying player generated chat messages to the server and chat controllers.
    /// </summary>
    public class PlayerChatRelay : NetworkBehaviour
    {
        public static System.Action<HQPlayer, string> ClientOnChatTextReceived = null;

        /// <summary>
        /// Sends a chat string to the server for distribution to clients.
        /// </summary>
        /// <param name="chatText">The text to be distributed.</param>
        [Command]
        private void CmdPlayerChat(string chatText)
        {
            // Empty messages are dropped on the server, so clients never receive blank chat lines.
            if (string.IsNullOrEmpty(chatText))
            {
                return;
            }

            // The sender is taken from the calling connection, not from the message, so a client
            // cannot post under another player's identity.
            HQPlayer playerInstance = connectionToClient.identity.GetComponent<HQPlayer>();
            // Sent through the ClientRpc to every client, including the sender, so the sender's
            // own message shows up only after the round trip.
            RpcChatText(playerInstance, chatText);
        }

        /// <summary>
        /// Relays text to client network instances of this behaviour.
        /// </summary>
        /// <param name="chatText">The text to be relayed to clients.</param>
        [ClientRpc]
        private void RpcChatText(HQPlayer player, string chatText)
        {
            ClientOnChatTextReceived?.Invoke(player, chatText);
        }

        /// <summary>
        /// Relays desired chat to the server for all clients to view.
        /// </summary>
        /// <param name="message">Message to send to server.</param>
        public void ClientRedirectChat(string message)
        {
            CmdPlayerChat(message);
        }
    }
}
