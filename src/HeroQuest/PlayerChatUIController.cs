using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace HeroQuest
{
    /// <summary>
    /// Sends player chat inputs to the Server to be relayed to networked players, and receives network messages to display UI chat.
    /// </summary>
    public class PlayerChatUIController : MonoBehaviour
    {
        [SerializeField]
        private int maxDisplayMessages;

        [SerializeField]
        private GameObject chatElementParent = null;
        [SerializeField]
        private GameObject newChatPrefab = null;
        [SerializeField]
        private TMP_InputField chatInputText = null;

        /// <summary>
        /// Cleans up any lingering UI chat messages, hooks up action to chat, sets input field up to be typed into.
        /// </summary>
        private void OnEnable()
        {
            // Messages received while the page was hidden were never added, so old rows are
            // removed instead of being shown as current.
            ClearChatBacklog();
            PlayerChatRelay.ClientOnChatTextReceived += ClientHandleChatReceived;
            chatInputText.onEndEdit.AddListener(HandleInputFieldEndEdit);
            chatInputText.ActivateInputField();
        }

        /// <summary>
        /// Unhooks chat and input field action.
        /// </summary>
        private void OnDisable()
        {
            PlayerChatRelay.ClientOnChatTextReceived -= ClientHandleChatReceived;
            chatInputText.onEndEdit.RemoveListener(HandleInputFieldEndEdit);
        }

        /// <summary>
        /// Removes all lingering UI chat messages.
        /// </summary>
        private void ClearChatBacklog()
        {
            // Children are first gathered into a list and then destroyed, so the loop never reads
            // the hierarchy while it is being changed.
            List<GameObject> destroyList = new List<GameObject>();

            for (int i = 0; i < chatElementParent.transform.childCount; i++)
            {
                destroyList.Add(chatElementParent.transform.GetChild(i).gameObject);
            }

            foreach (GameObject o in destroyList)
            {
                Destroy(o);
            }
        }

        /// <summary>
        /// Sends the typed chat text to the server when Return is pressed.
        /// </summary>
        /// <param name="inputText">The text of the input field.</param>
        private void HandleInputFieldEndEdit(string inputText)
        {
            // onEndEdit also fires when the field loses focus; checking for Return keeps clicking
            // away from sending a half-typed message.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Dump the input text    
                string newChatEntry = chatInputText.text;
                chatInputText.text = string.Empty;

                // Find the local player's relay and send it the text
                PlayerChatRelay relay = FindObjectsOfType<PlayerChatRelay>().Where(i => i.isLocalPlayer).FirstOrDefault();
                // If there is no local player relay, for example before spawning, the text is
                // cleared anyway and the message is lost.
                relay?.ClientRedirectChat(newChatEntry);

                // Puts the focus back in the field so the player can keep typing after sending.
                chatInputText.ActivateInputField();
            }
        }

        /// <summary>
        /// Maintains desired messages in list, appends new message to the end of list.
        /// </summary>
        private void ClientHandleChatReceived(HQPlayer player, string chatText)
        {
            // Destroy is deferred to the end of the frame, so the oldest row also leaves the list at
            // once; the count then stays at maxDisplayMessages when messages arrive in the same frame.
            if (chatElementParent.transform.childCount == maxDisplayMessages)
            {
                Destroy(chatElementParent.transform.GetChild(0).gameObject);
                chatElementParent.transform.GetChild(0).SetParent(null);
            }

            GameObject chatObject = Instantiate(newChatPrefab);
            // Passing false keeps the prefab's local layout rather than its world position, so the
            // layout group places the row.
            chatObject.transform.SetParent(chatElementParent.transform, false);

            chatObject.GetComponent<Text>().text = player.GetPlayerName() + ": " + chatText;
            StartCoroutine(ScrollToBottom());
        }

        /// <summary>
        /// Scrolls chat window to bottom after a frame.
        /// </summary>
        private IEnumerator ScrollToBottom()
        {
            // Waits so the layout can include the new row before scrolling; otherwise the scroll
            // would stop one row short.
            yield return new WaitForEndOfFrame();
            // A y value of 0 is the bottom of a ScrollRect, where the newest message is.
            chatElementParent.GetComponentInParent<ScrollRect>().normalizedPosition = new Vector2(0, 0);
        }
    }
}
