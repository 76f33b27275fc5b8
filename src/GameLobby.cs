/*
 * Shows the multiplayer lobby by mirroring the networked player list into per-slot panels, name
 * labels, ready buttons, a header and a launch button. While enabled it listens to static player
 * and network-manager events. Every event runs the same full refresh, which first pushes the
 * locally saved name to the server if it differs and then redraws each widget from a fresh copy of
 * HQNetworkManager.Players. The original button colours are cached in static fields on first read
 * so that green highlights can be undone.
 */
using System;
using Mirror;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class GameLobby : MonoBehaviour
{
    [SerializeField] GameObject[] playerPanel;
    [SerializeField] Button[] playerReadyButtons;
    [SerializeField] TMP_Text[] playerNameDisplays;
    [SerializeField] Button launchGameButton;
    [SerializeField] TMP_Text lobbyHeaderText;
    /// <summary>
    /// Shared by every GameLobby instance and captured from the first ready button read, so that
    /// one colour restores every ready button.
    /// </summary>
    static Color? initialButtonColor = null;
    static Color? initialLaunchGameButtonColor = null;


    void OnEnable()
    {
        HQPlayer.ClientOnDisplayNameUpdated += ClientHandleDisplayNameUpdated;
        HQPlayer.ClientOnReadyToStartUpdated += ClientHandleReadyToStartUpdated;
        HQNetworkManager.ClientOnDisconnected += ClientHandleDisconnect;
        HQNetworkManager.ServerOnClientDisconnected += ServerHandleClientDisconnect;
        // Events that fired while the lobby was disabled were not heard, so the view is rebuilt at
        // once on enable.
        ProcessPlayersStateChanged();
    }

    void OnDisable()
    {
        HQPlayer.ClientOnDisplayNameUpdated -= ClientHandleDisplayNameUpdated;
        HQPlayer.ClientOnReadyToStartUpdated -= ClientHandleReadyToStartUpdated;
        HQNetworkManager.ClientOnDisconnected -= ClientHandleDisconnect;
        HQNetworkManager.ServerOnClientDisconnected -= ServerHandleClientDisconnect;
    }

    public void ToggleReadyState()
    {
        var player = HQPlayer.GetMyPlayer();
        // Requests the opposite of the current ready state; nothing is redrawn here, since the
        // redraw comes through the ready-state event handler.
        player.RequestSetIsReady(!player.GetReadyToStart());
    }

    public void LeaveLobby()
    {
        // A client-only peer just stops its client; a host stops both server and client and then
        // switches to the multiplayer page itself.
        if (HQPlayer.GetMyPlayer().isClientOnly)
        {
            NetworkManager.singleton.StopClient();
            return;
        }

        NetworkManager.singleton.StopHost();
        FindObjectOfType<MainMenuNavigator>().MultiplayerPage();
    }

    void ClientHandleDisplayNameUpdated() { ProcessPlayersStateChanged(); }

    void ClientHandleReadyToStartUpdated() { ProcessPlayersStateChanged(); }

    /// <summary>
    /// The argument is not used; HQNetworkManager removes the player from Players before raising
    /// this event, so the refresh already sees the shorter list.
    /// </summary>
    void ServerHandleClientDisconnect(HQPlayer player) { ProcessPlayersStateChanged(); }

    /// <summary>
    /// Each step reads Players on its own; panels are activated before their labels and buttons are
    /// filled.
    /// </summary>
    void ProcessPlayersStateChanged()
    {
        UpdateMyPlayerNameOnServer();
        EnablePlayerControls();
        UpdateLobbyTextHeader();
        UpdatePlayerNameDisplays();
        UpdatePlayerReadyButtons();
        UpdateLaunchGameButton();
    }

    void UpdateMyPlayerNameOnServer()
    {
        var localPlayer = HQPlayer.GetMyPlayer();
        // A request is sent only while the server-side name differs from the saved preference, so
        // refreshes stop resending once the names agree.
        if (localPlayer != null && !String.Equals(localPlayer.GetPlayerName(),
                HQPlayerPrefs.GetMultiplayerName()))
        {
            localPlayer.RequestSetPlayerName(HQPlayerPrefs.GetMultiplayerName());
        }
    }

    void UpdatePlayerNameDisplays()
    {
        // playerNameDisplays needs at least as many entries as there are players; labels past the
        // player count keep their old text inside panels that EnablePlayerControls hides.
        HQPlayer[] players = ((HQNetworkManager)NetworkManager.singleton).Players.ToArray();
        for (int index = 0; index < players.Length; ++index)
        {
            playerNameDisplays[index].text = players[index].GetPlayerName();
        }
    }

    void UpdateLaunchGameButton()
    {
        var buttonImage = launchGameButton.GetComponent<Image>();
        if (initialLaunchGameButtonColor == null)
        {
            initialLaunchGameButtonColor = buttonImage.color;
        }

        var localPlayer = HQPlayer.GetMyPlayer();

        // Only the party owner sees the launch button, and it is also hidden before a local player
        // exists.
        if (localPlayer == null || !localPlayer.GetPartyOwner())
        {
            launchGameButton.gameObject.SetActive(false);
            return;
        }

        launchGameButton.gameObject.SetActive(true);

        int numberOfPlayersReadyToStart = 0;
        HQPlayer[] players = ((HQNetworkManager)NetworkManager.singleton).Players.ToArray();
        foreach (HQPlayer player in players)
        {
            if (player.GetReadyToStart())
            {
                numberOfPlayersReadyToStart++;
            }
        }

        // Example: with 3 players and 2 ready, 2 != 3, so the button gets its cached colour and is
        // disabled; an empty list counts as all ready.
        if (numberOfPlayersReadyToStart == players.Length)
        {
            buttonImage.color = Color.green;
            launchGameButton.interactable = true;
        }
        else
        {
            buttonImage.color = initialLaunchGameButtonColor.Value;
            launchGameButton.interactable = false;
        }
    }

    void UpdatePlayerReadyButtons()
    {
        HQPlayer[] players = ((HQNetworkManager)NetworkManager.singleton).Players.ToArray();
        for (int index = 0; index < players.Length; ++index)
        {
            var buttonImage = playerReadyButtons[index].GetComponent<Image>();
            if (initialButtonColor == null)
            {
                initialButtonColor = buttonImage.color;
            }

            if (players[index].GetReadyToStart())
            {
                buttonImage.color = Color.green;
            }
            else
            {
                buttonImage.color = initialButtonColor.Value;
            }

            // Only a row whose player object this client has authority over is clickable, so each
            // client toggles just its own ready state.
            playerReadyButtons[index].interactable = players[index].hasAuthority;
        }
    }

    void UpdateLobbyTextHeader()
    {
        string name = string.Empty;
        int readyCount = 0;

        HQPlayer[] players = ((HQNetworkManager)NetworkManager.singleton).Players.ToArray();
        foreach (var player in players)
        {
            if (player.GetPartyOwner())
            {
                name = player.GetPlayerName();
            }

            if (player.GetReadyToStart())
            {
                readyCount++;
            }
        }

        // Example: owner "Player 1", 1 of 3 ready gives "Player 1's Lobby (1/3)"; with no owner in
        // the list the name part stays empty.
        lobbyHeaderText.text = $"{name}'s Lobby ({readyCount}/{players.Length})";
    }

    void EnablePlayerControls()
    {
        HQPlayer[] players = ((HQNetworkManager)NetworkManager.singleton).Players.ToArray();
        for (int index = 0; index < players.Length; ++index)
        {
            playerPanel[index].SetActive(true);
        }

        // Slots from the player count up to index 3 are hidden, so playerPanel must hold at least
        // four entries.
        for (int index = players.Length; index < 4; ++index)
        {
            playerPanel[index].SetActive(false);
        }
    }

    void ClientHandleDisconnect()
    {
        FindObjectOfType<MainMenuNavigator>().MultiplayerPage();
    }
}
