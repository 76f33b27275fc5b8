using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace HeroQuest
{
    /// <summary>
    /// Controller for a UI element displayign an element in the turn order.
    /// </summary>
    public class PlayerTurnOrderElement : MonoBehaviour
    {
        [SerializeField]
        private ConfiguredHeroType hero; // The hero as configured in game config.
        [SerializeField]
        private TMP_Text heroNameText = null; // The UI text for the hero name.
        [SerializeField]
        private Button upButton = null;
        [SerializeField]
        private Button downButton = null;

        [SerializeField]
        private AudioClip buttonClickAudio = null;

        /// <summary>
        /// A public field, so a second subscriber added without removal fires twice; the owning
        /// list removes its handler before destroying rows.
        /// </summary>
        public Action<ConfiguredHeroType, TurnOrderMoveDirection> OnRequestMove = null; // C/B to let the host request a turn order change.

        /// <summary>
        /// Sets the text field to whatever the hero is configured as.
        /// </summary>
        private void OnEnable()
        {
            // Shows the serialized default hero when enabled, which happens at Instantiate before
            // SetHero replaces it.
            heroNameText.text = hero.ToString();
        }

        /// <summary>
        /// Used by button to send events to the host to move the hero up the turn order.
        /// </summary>
        public void RequestMoveUp()
        {
            // PlayClipAtPoint creates a temporary source at the main camera, so the click still
            // plays even though the list is rebuilt and this row destroyed; a scene without a
            // camera tagged MainCamera throws here before the request is sent.
            AudioSource.PlayClipAtPoint(buttonClickAudio, Camera.main.transform.position);
            OnRequestMove?.Invoke(this.hero, TurnOrderMoveDirection.Up);
        }


        /// <summary>
        /// Used by button to send events to the host to move the hero down the turn order.
        /// </summary>
        public void RequestMoveDown()
        {
            AudioSource.PlayClipAtPoint(buttonClickAudio, Camera.main.transform.position);
            OnRequestMove?.Invoke(this.hero, TurnOrderMoveDirection.Down);
        }

        /// <summary>
        /// Sets the hero for this instance of the prefab. Updates UI.
        /// </summary>
        /// <param name="hero">The hero to set.</param>
        public void SetHero(ConfiguredHeroType hero)
        {
            // The stored hero is what later move requests report, so it must match the text shown.
            this.hero = hero;
            heroNameText.text = hero.ToString();
        }

        /// <summary>
        /// Sets a move button interactable or not based on row.
        /// </summary>
        /// <param name="direction">The direction button to enable or disable.</param>
        /// <param name="newState">The new state to set the button to.</param>
        public void SetMoveButtonInteractable(TurnOrderMoveDirection direction, bool newState)
        {
            switch (direction)
            {
                case TurnOrderMoveDirection.Up:
                    // Interactable only greys the button out; visibility is set separately in
                    // setMoveButtonVisible.
                    upButton.interactable = newState;
                    break;
                case TurnOrderMoveDirection.Down:
                    downButton.interactable = newState;
                    break;
            }
        }

        /// <summary>
        /// Sets a move button visible or not based on if the player is the host and row.
        /// </summary>
        /// <param name="direction">The direction button to enable or disable.</param>
        /// <param name="newState">The new state to set the button to.</param>
        public void setMoveButtonVisible(TurnOrderMoveDirection direction, bool newState)
        {
            switch (direction)
            {
                case TurnOrderMoveDirection.Up:
                    // Hiding the button's object also removes it from the layout, unlike turning
                    // off interactable.
                    upButton.gameObject.SetActive(newState);
                    break;
                case TurnOrderMoveDirection.Down:
                    downButton.gameObject.SetActive(newState);
                    break;
            }
        }
    }
}
