using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace HeroQuest
{
    /// <summary>
    /// Controller for displaying the players turn order which can be changed by the host.
    /// </summary>
    public class PlayerTurnOrderControl : MonoBehaviour
    {
        [SerializeField]
        private GameObject turnOrderContainer = null; // Where to put the turn order element prefabs.
        [SerializeField]
        private GameObject turnOrderElementPrefab = null; // The turn order element prefab to make a turn ordre row from.

        private GameConfigurationController gameConfig; // The game config object that holds the player turn order.

        /// <summary>
        /// Gets a reference to the game config object. Subscribes to event.
        /// </summary>
        private void OnEnable()
        {
            // The lookup happens on each enable, so the configuration object must already exist
            // when the lobby page is shown.
            gameConfig = FindObjectOfType<GameConfigurationController>();

            GameConfigurationController.OnHeroTurnOrderChanged += HandleHeroTurnOrderChanged;
            RefreshUi();        
        }

        /// <summary>
        /// Unsubscribes from the turn order event.
        /// </summary>
        private void OnDisable()
        {
            GameConfigurationController.OnHeroTurnOrderChanged -= HandleHeroTurnOrderChanged;
        }

        /// <summary>
        /// Callback for event indiciating a possible change in hero turn order.
        /// </summary>
        private void HandleHeroTurnOrderChanged()
        {
            RefreshUi();
        }

        /// <summary>
        /// Refreshes the UI turn order rows.
        /// </summary>
        private void RefreshUi()
        {
            // Assumes the local UI player already exists when this runs; if it does not, the call
            // throws.
            bool isHost = HQUIPlayer.GetMyUIPlayer().GetIsHost();

            // Get the turn order.
            List<ConfiguredHeroType> turnOrder = gameConfig.GetHeroTurnOrder();

            // An empty order leaves the existing rows in place rather than clearing them.
            if(turnOrder.Count == 0)
            {
                return;
            }

            // Destroy each child.
            List<GameObject> destroyList = new List<GameObject>();
            for(int i = 0; i < turnOrderContainer.transform.childCount; i++)
            {
                // Unhooks the handler before the row is destroyed so a row that is still pending
                // destruction cannot send a move request.
                turnOrderContainer.transform.GetChild(i).GetComponent<PlayerTurnOrderElement>().OnRequestMove -= HandleRequestMove;
                destroyList.Add(turnOrderContainer.transform.GetChild(i).gameObject);
            }

            foreach (GameObject o in destroyList)
            {
                Destroy(o);
            }

            // Instantiate rows based on number of players. In order.
            for(int i = 0; i < turnOrder.Count; i++)
            {
                GameObject turnOrderElement = Instantiate(turnOrderElementPrefab);
                PlayerTurnOrderElement playerTurnOrderElement = turnOrderElement.GetComponent<PlayerTurnOrderElement>();
                playerTurnOrderElement.OnRequestMove += HandleRequestMove;

                // Only the host sees the move buttons; other players get a read-only list.
                playerTurnOrderElement.setMoveButtonVisible(TurnOrderMoveDirection.Up, isHost);
                playerTurnOrderElement.setMoveButtonVisible(TurnOrderMoveDirection.Down, isHost);

                // The first row cannot move up and the last cannot move down; with one hero both
                // buttons are disabled.
                playerTurnOrderElement.SetMoveButtonInteractable(TurnOrderMoveDirection.Up, i != 0);
                playerTurnOrderElement.SetMoveButtonInteractable(TurnOrderMoveDirection.Down, (i != (turnOrder.Count - 1)));

                playerTurnOrderElement.SetHero(turnOrder[i]);
                // Parented last, after the hero is set, so the rows end up as children in turn
                // order.
                turnOrderElement.transform.SetParent(turnOrderContainer.transform, false);
            }
        }

        /// <summary>
        /// Callback used to process host changes to the turn order.
        /// </summary>
        /// <param name="hero">The hero that the host wants to move in the turn order.</param>
        /// <param name="direction">The direction to move the hero.</param>
        private void HandleRequestMove(ConfiguredHeroType hero, TurnOrderMoveDirection direction)
        {
            // Only sends the request; the display updates when OnHeroTurnOrderChanged fires, not
            // here.
            HQUIPlayer.GetMyUIPlayer().RequestAlterTurnOrder(hero, direction);
        }
    }
}
