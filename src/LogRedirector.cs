/*
 * While enabled, mirrors Unity log messages into a UI Text. It keeps only the newest
 * maximumDisplayLines messages and rebuilds the newline-joined text on each message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogRedirector : MonoBehaviour
{
    [SerializeField]
    private Text logRedirectText;

    [SerializeField]
    private int maximumDisplayLines;

    private List<string> textLines = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += Application_logMessageReceived;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        // At capacity the oldest line is dropped before the new one is added: with a capacity of
        // 3, lines a, b, c plus d become b, c, d. Stack traces and the log type are ignored.
        if (textLines.Count >= maximumDisplayLines)
        {
            textLines.RemoveAt(0);
        }

        textLines.Add(condition);

        string text = "";
        for (int i = 0; i < textLines.Count; i++)
        {
            if(i != 0)
            {
                text += "\n";
            }

            text += textLines[i];
        }

        logRedirectText.text = text;
    }
}
