using System.Collections;
using UnityEngine;
using Mirror;
using TMPro;

namespace HeroQuest
{
    /// <summary>
    /// Relays info to Network Manager about starting a multiplayer host.
    /// </summary>
    public class MultiplayerHostGameController : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField playerNameInputField;

        /// <summary>
        /// Both controllers listen to ClientOnConnected, so this flag keeps a connection started
        /// elsewhere from running the host setup.
        /// </summary>
        private bool hostEnabled; // Validates whether network triggered from this menu's host button.

        /// <summary>
        /// Hooks up relevant events. Sets flag to false.
        /// </summary>
        private void OnEnable()
        {
            HQNetworkManager.ClientOnConnected += ClientHandleOnConnected;
            hostEnabled = false;
        }

        /// <summary>
        /// Unhooks relevant events.
        /// </summary>
        private void OnDisable()
        {
            HQNetworkManager.ClientOnConnected -= ClientHandleOnConnected;
        }

        /// <summary>
        /// Instructs Network Manager to run as host after I/O button press.
        /// </summary>
        public void HostGame()
        {
            hostEnabled = true;
            NetworkManager.singleton.StartHost();
        }

        /// <summary>
        /// Callback for connecting to the server.
        /// </summary>
        private void ClientHandleOnConnected()
        {
            if(hostEnabled)
            {
                // As on the client page, the connected event can fire before the local player has
                // spawned; the setup then runs once it has.
                HQPlayer player = HQPlayer.GetMyPlayer();
                if (player != null)
                {
                    player.RequestSetPlayerName(playerNameInputField.text);
                }
                else
                {
                    StartCoroutine(HandleOnConnectedOnceSpawned());
                    return;
                }

                HQUIPlayer uiPlayer = HQUIPlayer.GetMyUIPlayer();
                if(uiPlayer != null)
                {
                    // Only the host asks for a game configuration; joining clients never make this
                    // request.
                    uiPlayer.RequestCreateGameConfiguration();
                }

                MenuNavigationController nav = FindObjectOfType<MenuNavigationController>();
                
                if(nav != null)
                {
                    nav.NavigateTo(MenuPage.MultiplayerLobby);
                }
            }
        }

        /// <summary>
        /// Waits for the local player to spawn, then runs the host setup.
        /// </summary>
        private IEnumerator HandleOnConnectedOnceSpawned()
        {
            yield return new WaitUntil(() => HQPlayer.GetMyPlayer() != null);
            ClientHandleOnConnected();
        }
    }
}
