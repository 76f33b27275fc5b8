using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Mirror;
using UnityEngine.UI;

namespace HeroQuest
{
    /// <summary>
    /// Client Game Multiplayer Direct Connect Controller.
    /// </summary>
    public class MultiplayerClientGameController : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField addressInput = null;
        [SerializeField]
        private Selectable[] disableControls = null;
        [SerializeField]
        private Color errorColor = Color.red;
        [SerializeField]
        private TMP_Text headerTextField = null;
        [SerializeField]
        private TMP_InputField playerNameInput = null;

        private bool connectingDirect = false;
        private Color defaultHeaderTextColor;
        private string defaultHeaderTextString;

        private const string ERROR_TEXT = "Connection Failed";
        private const string CONNECTING_STRING = "Connecting...";

        /// <summary>
        /// Cache defaults for header text.
        /// </summary>
        private void Awake()
        {
            defaultHeaderTextColor = headerTextField.color;
            defaultHeaderTextString = headerTextField.text;
        }

        /// <summary>
        /// Hook up relevant events.
        /// </summary>
        private void OnEnable()
        {
            HQNetworkManager.ClientOnConnected += ClientHandleOnConnected;
            HQNetworkManager.ClientOnDisconnected += ClientHandleOnDisconnected;
            // Cleared on every enable so a connection started elsewhere, such as hosting, is not
            // treated as a direct connect from this page.
            connectingDirect = false;
            EnableControls(true);
            ResetHeaderText();
        }

        /// <summary>
        /// Unhook relevant events.
        /// </summary>
        private void OnDisable()
        {
            HQNetworkManager.ClientOnConnected -= ClientHandleOnConnected;
            HQNetworkManager.ClientOnDisconnected -= ClientHandleOnDisconnected;
        }

        /// <summary>
        /// Attempts a connection to the entered server name.
        /// </summary>
        public void AttemptConnect()
        {
            // Use the addresss from the text box to determine the server to connect to.
            EnableControls(false);
            // The header text changed here is restored by ResetHeaderText, using the defaults
            // cached in Awake, which must run before any change to the header.
            headerTextField.text = CONNECTING_STRING;
            connectingDirect = true;
            // The raw field text is used as the address; an empty or malformed entry is passed on
            // as is and surfaces later as a disconnect.
            NetworkManager.singleton.networkAddress = addressInput.text;
            NetworkManager.singleton.StartClient();
        }

        /// <summary>
        /// Changes the enabled status of relevant controls.
        /// </summary>
        private void EnableControls(bool state)
        {
            foreach (Selectable s in disableControls)
            {
                s.interactable = state;
            }
        }

        /// <summary>
        /// Shows the connection error in the header and re-enables controls.
        /// </summary>
        private void ClientHandleOnDisconnected()
        {
            headerTextField.color = errorColor;
            headerTextField.text = ERROR_TEXT;
            // The error text stays for two seconds before the cached defaults come back; disabling
            // this object before then does not cancel the Invoke.
            Invoke(nameof(ResetHeaderText), 2f);
            EnableControls(true);
        }

        /// <summary>
        /// Resets the header text to defaults.
        /// </summary>
        private void ResetHeaderText()
        {
            headerTextField.color = defaultHeaderTextColor;
            headerTextField.text = defaultHeaderTextString;
        }

        /// <summary>
        /// Callback for a successful connection to the server.
        /// </summary>
        private void ClientHandleOnConnected()
        {
            StartCoroutine(HandleClientConnection());
        }

        /// <summary>
        /// Waits for HQPlayer to be valid. Once it is, the client player sets its name to the field string.
        /// </summary>
        IEnumerator HandleClientConnection()
        {
            // The connected event can fire before the local player object has spawned, so this
            // waits until one exists; if it never spawns, the coroutine waits indefinitely.
            yield return new WaitUntil(() => HQPlayer.GetMyPlayer() != null);

            // Controls come back on even for connections this page did not start, so the page is
            // usable again after returning.
            EnableControls(true);

            // Name and navigation are applied only when this page started the connection, so a
            // host started from another page is not renamed here.
            if (connectingDirect)
            {
                HQPlayer player = HQPlayer.GetMyPlayer();
                if (player != null)
                {
                    player.RequestSetPlayerName(playerNameInput.text);
                }

                MenuNavigationController nav = FindObjectOfType<MenuNavigationController>();

                if (nav != null)
                {
                    nav.NavigateTo(MenuPage.MultiplayerLobby);
                }
            }
        }
    }
}
