/*
 * Drives the join screen: it takes an address, starts a client, and shows exactly one of three
 * status displays. While enabled it listens for connect, which moves to the lobby page, and for
 * disconnect, which also covers a failed attempt. A disconnect shows the failure display with all
 * controls locked, then restores the default display after two seconds of real time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JoinLobbyMenu : MonoBehaviour
{
    [SerializeField] private TMP_InputField addressInput;
    [SerializeField] private Button joinButton;
    [SerializeField] private Button backButton;

    [SerializeField] private GameObject connectInstructionsDisplay;
    [SerializeField] private GameObject attemptingConnectDisplay;
    [SerializeField] private GameObject connectionFailedDisplay;

    void OnEnable() {
        HQNetworkManager.ClientOnConnected += HandleClientConnected;
        HQNetworkManager.ClientOnDisconnected += HandleClientDisconnected;

        SetTextDefault();
        // The address box is cleared every time the screen is shown.
        addressInput.text = String.Empty;
    }

    void OnDisable() {
        HQNetworkManager.ClientOnConnected -= HandleClientConnected;
        HQNetworkManager.ClientOnDisconnected -= HandleClientDisconnected;
    }

    void DisableAllTextFields() {
        connectInstructionsDisplay.SetActive(false);
        attemptingConnectDisplay.SetActive(false);
        connectionFailedDisplay.SetActive(false);
    }

    void SetTextDefault()
    {
        DisableAllTextFields();

        joinButton.interactable = true;
        backButton.interactable = true;
        addressInput.interactable = true;

        connectInstructionsDisplay.SetActive(true);
    }

    void SetTextConnecting() {
        DisableAllTextFields();

        joinButton.interactable = false;
        backButton.interactable = false;
        addressInput.interactable = false;

        attemptingConnectDisplay.SetActive(true);
    }

    void SetTextConnectFailed() {
        DisableAllTextFields();

        joinButton.interactable = false;
        backButton.interactable = false;
        addressInput.interactable = false;

        connectionFailedDisplay.SetActive(true);
    }

    public void Join() {
        string address = addressInput.text;

        // An empty address does nothing and leaves the controls unlocked.
        if (String.IsNullOrEmpty(address)) {
            return;
        }

        // The controls are locked before connecting so Join or Back can't be pressed during the
        // attempt.
        SetTextConnecting();

        NetworkManager.singleton.networkAddress = address;
        NetworkManager.singleton.StartClient();
    }

    void HandleClientDisconnected() {
        SetTextConnectFailed();
        StartCoroutine(RestoreConnectDisplay(2.0f));
    }

    void HandleClientConnected() {
        attemptingConnectDisplay.SetActive(false);
        FindObjectOfType<MainMenuNavigator>().MultiplayerLobbyPage();
    }

    IEnumerator RestoreConnectDisplay(float delayTime) {
        // Real-time waiting is not slowed or stopped by Time.timeScale.
        yield return new WaitForSecondsRealtime(delayTime);
        SetTextDefault();
    }
}
