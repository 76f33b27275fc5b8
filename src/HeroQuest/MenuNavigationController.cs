using UnityEngine;
using UnityEngine.UI;
using Mirror;

namespace HeroQuest
{
    /// <summary>
    /// Controller for navigation between menu pages.
    /// </summary>
    public class MenuNavigationController : MonoBehaviour
    {
        [SerializeField]
        private GameObject landingPage;
        [SerializeField]
        private GameObject multiplayerPage;
        [SerializeField]
        private GameObject multiplayerLobby;
        [SerializeField]
        private GameObject multiplayerDirectConnectPage;
        [SerializeField]
        private GameObject multiplayerChooseCharactersPage;

        /// <summary>
        /// Starts as None rather than Landing so the first NavigateTo(Landing) from Start is not
        /// swallowed by the early-out and actually shows the landing page.
        /// </summary>
        private MenuPage currentState = MenuPage.None;

        /// <summary>
        /// Navigates to the title page on start.
        /// </summary>
        private void Start()
        {
            NavigateTo(MenuPage.Landing);
        }

        /// <summary>
        /// Quits the game.
        /// </summary>
        public void QuitGame()
        {
            Debug.Log("<color=red>Exiting Game</color>");
            Application.Quit();
        }

        /// <summary>
        /// Navigates to a specified page. Does nothing if the navigation target is the current state.
        /// </summary>
        /// <param name="navTarget">The page the program should show.</param>
        public void NavigateTo(MenuPage navTarget)
        {
            // Early-out if target is state
            if (navTarget == currentState)
            {
                return;
            }

            // Anomaly for multiplayer direct connect
            if (currentState == MenuPage.Multiplayer && navTarget == MenuPage.MultiplayerDirectConnect)
            {
                // Direct connect is shown as an overlay on the multiplayer page, so the
                // multiplayer page stays active and DisableAllViews is skipped in this transition.
                currentState = navTarget;
                multiplayerDirectConnectPage.SetActive(true);
                return;
            }

            if (currentState == MenuPage.MultiplayerDirectConnect && navTarget == MenuPage.Multiplayer)
            {
                // Leaving the overlay back to Multiplayer only hides the overlay; the multiplayer
                // page underneath is still active.
                currentState = navTarget;
                multiplayerDirectConnectPage.SetActive(false);
                return;
            }

            // Hide all screens
            DisableAllViews();

            // Show the target screen
            switch (navTarget)
            {
                // MultiplayerDirectConnect has no case here, so reaching it from any page other
                // than Multiplayer hides every view and shows nothing.
                case MenuPage.Landing:
                    landingPage.SetActive(true);
                    break;
                case MenuPage.Multiplayer:
                    multiplayerPage.SetActive(true);
                    break;
                case MenuPage.MultiplayerLobby:
                    multiplayerLobby.SetActive(true);
                    break;
                case MenuPage.MultiplayerChooseCharacters:
                    multiplayerChooseCharactersPage.SetActive(true);
                    break;
            }

            // Cache the nav state
            currentState = navTarget;
        }

        /// <summary>
        /// Hides all the landing page screens.
        /// </summary>
        private void DisableAllViews()
        {
            // Every serialized page must be assigned; a missing reference throws here and aborts
            // the navigation before currentState is updated.
            landingPage.SetActive(false);
            multiplayerPage.SetActive(false);
            multiplayerLobby.SetActive(false);
            multiplayerDirectConnectPage.SetActive(false);
            multiplayerChooseCharactersPage.SetActive(false);
        }

        /// <summary>
        /// Navigates to multiplayer landing page.
        /// </summary>
        public void NavigateToMultiplayerPage()
        {
            NavigateTo(MenuPage.Multiplayer);
        }

        /// <summary>
        /// Navigates to the title landing page.
        /// </summary>
        public void NavigateToLandingPage()
        {
            NavigateTo(MenuPage.Landing);
        }

        /// <summary>
        /// Navigates to the multiplayer lobby
        /// </summary>
        public void NavigateToMultiplayerLobby()
        {
            NavigateTo(MenuPage.MultiplayerLobby);
        }

        /// <summary>
        /// Navigates to the multiplayer direct connect page.
        /// </summary>
        public void NavigateToMultiplayerDirectConnect()
        {
            NavigateTo(MenuPage.MultiplayerDirectConnect);
        }

        /// <summary>
        /// Navigates to the multiplayer choose characters page.
        /// </summary>
        public void NavigateToMultiplayerChooseCharacters()
        {
            NavigateTo(MenuPage.MultiplayerChooseCharacters);
        }
    }
}
