using UnityEngine;
using TMPro;

namespace HeroQuest
{
    /// <summary>
    /// Persists the name in the player pref between name fields.
    /// </summary>
    public class MultiplayerNamePersistence : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField playerNameField = null;

        /// <summary>
        /// Initializes name field, hooks up UnityAction for editing input.
        /// </summary>
        private void OnEnable()
        {
            // Refills the field from the stored name each time the page is shown, so every name
            // field shows the last value saved by any of them.
            playerNameField.text = HQPlayerPrefs.GetMultiplayerName();
            playerNameField.onEndEdit.AddListener(HandleInputFieldEndEdit);
        }

        /// <summary>
        /// Unhooks input field action.
        /// </summary>
        private void OnDisable()
        {
            playerNameField.onEndEdit.RemoveListener(HandleInputFieldEndEdit);
        }

        /// <summary>
        /// Persists new input into player pref.
        /// </summary>
        /// <param name="inputText">New string for player name.</param>
        private void HandleInputFieldEndEdit(string inputText)
        {
            // Saves on every end of edit, including when focus is lost without pressing Return,
            // and also saves an empty string.
            HQPlayerPrefs.SetMultiplayerName(inputText);
        }

    }
}
