/*
 * Drives one hero card in the character chooser. It shows the hero's texture, display name and
 * controlling player, and switches between a read-only name with an Edit button and an input field
 * with a Save button. Each refresh waits until GameConfigurationController reports character
 * control initialized, then recomputes every widget's visibility from the config and the local
 * editing flag. Changes to the control or name maps trigger a refresh, as do edit and save clicks.
 * Clicks play a sound and send requests through the local HQUIPlayer instead of changing the
 * config directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace HeroQuest
{
    public class CharacterChooserUiControl : MonoBehaviour
    {
        [SerializeField]
        private Texture characterCardTexture;
        [SerializeField]
        private RawImage characterCardImage;
        [SerializeField]
        private ConfiguredHeroType configuredHero;
        [SerializeField]
        private TMP_Text characterNameText;
        [SerializeField]
        private TMP_InputField characterNameInputField;
        [SerializeField]
        private Button characterNameEditButton;
        [SerializeField]
        private Button characterNameSaveButton;
        [SerializeField]
        private Button controllingPlayerToggleButton;
        [SerializeField]
        private TMP_Text controllingPlayerNameText;
        [SerializeField]
        private AudioClip buttonClickAudioClip;

        private GameConfigurationController gameConfig;
        private HQUIPlayer myUiPlayer;
        private HQPlayer myPlayer;
        private bool isHost;

        private bool isEditingCharacterName = false;

        /// <summary>
        /// Looks up the config controller and the local players on every enable, then subscribes
        /// and refreshes. OnDisable removes the same two handlers, so a disabled card ignores map
        /// changes.
        /// </summary>
        void OnEnable()
        {
            gameConfig = FindObjectOfType<GameConfigurationController>();
            myUiPlayer = HQUIPlayer.GetMyUIPlayer();
            isHost = myUiPlayer.GetIsHost();

            myPlayer = myUiPlayer.GetComponent<HQPlayer>();
            GameConfigurationController.OnPlayerControlMapChanged += HandlePlayerControlMapChanged;
            GameConfigurationController.OnHeroNameMapChanged += HandleHeroNameMapChanged;
            RefreshUi();
        }

        private void OnDisable()
        {
            GameConfigurationController.OnPlayerControlMapChanged -= HandlePlayerControlMapChanged;
            GameConfigurationController.OnHeroNameMapChanged -= HandleHeroNameMapChanged;
        }

        private void HandlePlayerControlMapChanged()
        {
            RefreshUi();
        }

        private void HandleHeroNameMapChanged()
        {
            RefreshUi();
        }

        // Start is called before the first frame update
        void Start()
        {
            UpdateCharacterCardTexture();
        }

        private void UpdateCharacterCardTexture()
        {
            characterCardImage.texture = characterCardTexture;
        }

        private void RefreshUi()
        {
            // Stopping first means a burst of events restarts the wait instead of queuing several
            // refreshes. The string form matters because stopping by name affects only coroutines
            // that were started by name.
            StopCoroutine("RefreshUiRoutine");
            StartCoroutine("RefreshUiRoutine");
        }

        private IEnumerator RefreshUiRoutine()
        {
            yield return new WaitUntil(() =>
            {
                return gameConfig.CharacterControlInitialized();
            });

            var controllingPlayer = gameConfig.GetPlayerControllingHero(configuredHero);
            // Only the player controlling this hero may edit its name, and losing control cancels
            // an edit in progress.
            var isMyHeroPlayer = controllingPlayer.Equals(myPlayer);

            if (isMyHeroPlayer == false)
            {
                isEditingCharacterName = false;
            }

            // Only the host sees the button that reassigns which player controls the hero.
            controllingPlayerToggleButton.gameObject.SetActive(isHost);

            if (isEditingCharacterName == false)
            {
                characterNameText.gameObject.SetActive(true);
                characterNameText.text = gameConfig.GetCharacterDisplayName(configuredHero);

                characterNameInputField.gameObject.SetActive(false);
                characterNameSaveButton.gameObject.SetActive(false);
                characterNameEditButton.gameObject.SetActive(isMyHeroPlayer);
            }
            else
            {
                characterNameText.gameObject.SetActive(false);

                characterNameInputField.gameObject.SetActive(true);
                characterNameEditButton.gameObject.SetActive(false);
                characterNameSaveButton.gameObject.SetActive(true);
            }

            controllingPlayerNameText.text = controllingPlayer.GetPlayerName();
        }

        public void ToggleControllingPlayer()
        {
            AudioSource.PlayClipAtPoint(buttonClickAudioClip, Camera.main.transform.position);
            myUiPlayer.RequestToggleControllingPlayer(configuredHero);
        }

        public void StartEditCharacterName()
        {
            AudioSource.PlayClipAtPoint(buttonClickAudioClip, Camera.main.transform.position);
            // Seeds the input field with the name currently shown, so editing starts from it.
            characterNameInputField.text = characterNameText.text;
            isEditingCharacterName = true;
            RefreshUi();
        }

        public void SaveEditCharacterName()
        {
            AudioSource.PlayClipAtPoint(buttonClickAudioClip, Camera.main.transform.position);
            isEditingCharacterName = false;
            // The refresh shows whatever name the config holds at that moment. When the name map
            // changes, its event triggers another refresh.
            myUiPlayer.RequestChangeCharacterName(configuredHero, characterNameInputField.text);
            RefreshUi();
        }
    }
}
