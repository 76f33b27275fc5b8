/*
 * Switches the main menu between five panels. Each page method hides every panel and then shows
 * one, except the join page, which shows the join panel on top of the multiplayer page. The
 * landing page is shown at start, and other menus call these methods to navigate.
 */
using UnityEngine;

public class MainMenuNavigator : MonoBehaviour
{
    [SerializeField] GameObject landingPagePanel;
    [SerializeField] GameObject multiplayerPagePanel;
    [SerializeField] GameObject multiplayerJoinGamePanel;
    [SerializeField] GameObject multiplayerLobbyPanel;
    [SerializeField] GameObject multiplayerCharacterSelectPanel;

    // Start is called before the first frame update
    void Start()
    {
        LandingPage();
    }

    public void ApplicationQuit()
    {
        Debug.Log("Closing Application.");
        Application.Quit();
    }

    public void LinkToIxvoTo()
    {
        Application.OpenURL("http://www.studio.example");
    }

    public void LinkToPatreon() {
        Application.OpenURL("https://www.patreon.com/bePatron?u=PATREON_USER_ID&redirect_uri=https%3A%2F%2Fwww.studio.example%2F&utm_medium=widget");    
    }

    /// <summary>
    /// Every page method starts here, so a newly added panel must also be listed in this method.
    /// </summary>
    void DisableAllPanels()
    {
        landingPagePanel.SetActive(false);
        multiplayerPagePanel.SetActive(false);
        multiplayerJoinGamePanel.SetActive(false);
        multiplayerLobbyPanel.SetActive(false);
        multiplayerCharacterSelectPanel.SetActive(false);
    }

    public void LandingPage()
    {
        DisableAllPanels();
        landingPagePanel.SetActive(true);
    }

    public void MultiplayerPage()
    {
        DisableAllPanels();
        multiplayerPagePanel.SetActive(true);
    }

    public void MultiplayerJoinGamePage() {
        // This leaves two panels visible, the multiplayer page under the join panel.
        MultiplayerPage();
        multiplayerJoinGamePanel.SetActive(true);
    }

    public void MultiplayerLobbyPage()
    {
        DisableAllPanels();
        multiplayerLobbyPanel.SetActive(true);
    }

    public void MultiplayerCharacterControlPage() 
    {
        DisableAllPanels();
        multiplayerCharacterSelectPanel.SetActive(true);
    }
}
