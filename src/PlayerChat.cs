using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HeroQuest;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lobby chat panel that sends on Enter and shows received lines in a scrolling list capped at
/// maxChatMessages.
/// </summary>
public class PlayerChat : MonoBehaviour
{
    [SerializeField] int chatPadding = 2;
    [SerializeField] int maxChatMessages = 255;
    [SerializeField] GameObject chatElementParent = null;
    [SerializeField] GameObject newChatRecordPrefab = null;
    [SerializeField] TMP_InputField textInputField = null;

    void OnEnable()
    {
        ClearChatBacklog();

        PlayerChatRelay.ClientOnChatTextReceived += ChatReceived;
        textInputField.onEndEdit.AddListener(HandleInputFieldEndEdit);
        textInputField.ActivateInputField();
    }

    void ClearChatBacklog()
    {
        var referenceChildren = new List<GameObject>();

        // Children are collected first so the list does not change while it is being walked.
        for (int i = 0; i < chatElementParent.transform.childCount; ++i)
        {
            referenceChildren.Add(chatElementParent.transform.GetChild (i).gameObject);
        }

        foreach (var child in referenceChildren)
        {
            Destroy(child);
        }
    }

    void OnDisable()
    {
        PlayerChatRelay.ClientOnChatTextReceived -= ChatReceived;
        textInputField.onEndEdit.RemoveListener(HandleInputFieldEndEdit);
    }

    void HandleInputFieldEndEdit(string inputText)
    {
        //If the <Enter> key is the button causing the end edit we know they want to send the text.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            string newText = textInputField.text;
            textInputField.text = string.Empty;

            // Messages go through the local player's redirector. With no local player the text is
            // dropped.
            PlayerChatRelay player = FindObjectsOfType<PlayerChatRelay>().Where(i => i.isLocalPlayer).FirstOrDefault();
            player?.ClientRedirectChat(newText);

            //Keep our focus on the input field so we can continue to send text messages.
            textInputField.ActivateInputField();
        }
    }

    void ChatReceived(HQPlayer player, string chatText)
    {
        //First Remove the oldest chat if we are out of space...
        if (chatElementParent.transform.childCount == maxChatMessages)
        {
            GameObject oldestRecord = chatElementParent.transform.GetChild (0).gameObject;
            // Destroy waits for the end of the frame, so the record leaves the list at once to keep
            // the count true for chats arriving in the same frame.
            oldestRecord.transform.SetParent(null);
            Destroy (oldestRecord);
        }

        //Next we add the new chat...
        var newRecord = Instantiate(newChatRecordPrefab);

        // The prefab is created without a parent, so its scale is reset to 1 after being parented
        // under the scaled UI.
        newRecord.transform.SetParent(chatElementParent.transform);
        newRecord.GetComponent<Text>().text = new string(' ', chatPadding) + chatText;
        newRecord.transform.localScale = new Vector3(1, 1, 1);

        StartCoroutine(ScrollToBottom());
    }

    private IEnumerator ScrollToBottom()
    {
        // Wait for end of frame before setting to bottom.
        yield return new WaitForEndOfFrame();
        // Waiting a frame lets the layout include the new record; a vertical value of 0 is the
        // bottom of the ScrollRect.
        chatElementParent.GetComponentInParent<ScrollRect>().normalizedPosition = new Vector2(0f, 0f);
    }
}
