/*
 * Starts a host when the host button is pressed and, once the local client reports a connection,
 * switches the main menu to the lobby page.
 */
using Mirror;
using TMPro;
using UnityEngine;

public class HostLobbyMenu : MonoBehaviour
{
    [SerializeField] private TMP_InputField playerNameInput;

    void OnEnable() {
        HQNetworkManager.ClientOnConnected += HandleClientConnected;
    }

    void OnDisable() {
        HQNetworkManager.ClientOnConnected -= HandleClientConnected;
    }

    public void OnHostGame() {
        NetworkManager.singleton.StartHost();
    }

    void HandleClientConnected() {
          FindObjectOfType<MainMenuNavigator>().MultiplayerLobbyPage();
    }
}
