using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HeroQuest;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands, one a line; a frame runs after each.
/// </summary>
public class Commands
{
    public const float FrameStep = 0.05f;

    private readonly List<RemoteClient> peers = new List<RemoteClient>();

    /// <summary>
    /// Runs one command and returns what it prints, or null.
    /// </summary>
    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string output = words.Length == 0 ? null : Run(words);
        EngineLoop.RunFrame(FrameStep);
        return output;
    }

    private string Run(string[] words)
    {
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "click":
                return Use<Button>(words[1], button => button.onClick.Invoke());
            case "type":
                return Use<TMP_InputField>(words[1], field => EndEdit(field, rest));
            case "enter":
                return Use<TMP_InputField>(words[1], field =>
                {
                    Input.PressKey(KeyCode.Return);
                    EndEdit(field, rest);
                });
            case "wait":
                Wait(float.Parse(words[1]));
                return null;
            case "show":
                return Show();
            case "listen":
                RemoteHost.Listen(words[1], HostSide);
                return null;
            case "peer" when words.Length > 1 && words[1] == "join":
                var peer = new RemoteClient();
                if (!peer.Join())
                {
                    return "no host to join";
                }

                peers.Add(peer);
                return null;
            case "peer" when words.Length > 2 && int.TryParse(words[1], out int number) && number >= 1 && number <= peers.Count:
                return Peer(peers[number - 1], rest);
            default:
                return "unknown command: " + string.Join(" ", words);
        }
    }

    /// <summary>
    /// Runs frames for the given seconds of game time.
    /// </summary>
    private static void Wait(float seconds)
    {
        for (float waited = 0; waited < seconds; waited += FrameStep)
        {
            EngineLoop.RunFrame(FrameStep);
        }
    }

    /// <summary>
    /// The remote host's own part for its player: what HQNetworkManager.OnServerAddPlayer does for
    /// the first player and, in the namespaced menu, MultiplayerHostGameController after hosting.
    /// </summary>
    private static void HostSide(GameObject hostPlayer)
    {
        HQPlayer player = hostPlayer.GetComponent<HQPlayer>();
        player.SetPlayerName("Player 1");
        player.SetPartyOwner(true);
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            hostPlayer.GetComponent<HQUIPlayer>().RequestCreateGameConfiguration();
        }
    }

    private static void EndEdit(TMP_InputField field, string text)
    {
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    private static string Peer(RemoteClient peer, string action)
    {
        string[] words = action.Split(' ', 2);
        string text = words.Length > 1 ? words[1] : "";
        HQPlayer player = peer.player.GetComponent<HQPlayer>();
        switch (words[0])
        {
            case "ready":
                player.RequestSetIsReady(true);
                return null;
            case "name":
                player.RequestSetPlayerName(text);
                return null;
            case "chat":
                player.GetComponent<PlayerChatRelay>().ClientRedirectChat(text);
                return null;
            case "leave":
                peer.Leave();
                return null;
            default:
                return "unknown peer action: " + action;
        }
    }

    /// <summary>
    /// A person can only use what is shown and enabled; an exception is logged, as Unity's event
    /// system does.
    /// </summary>
    private static string Use<T>(string path, Action<T> use) where T : Selectable
    {
        T target = Find(path)?.GetComponent<T>();
        if (target == null)
        {
            return $"no {typeof(T).Name} shown at {path}";
        }

        if (!target.interactable)
        {
            return path + " is not interactable";
        }

        try
        {
            use(target);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }

        return null;
    }

    /// <summary>
    /// The first active object whose name, with its parents' names before it, ends with the path.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject).FirstOrDefault(node =>
        {
            Transform current = node.transform;
            for (int i = names.Length - 1; i >= 0; i--, current = current.parent)
            {
                if (current == null || current.name != names[i])
                {
                    return false;
                }
            }

            return true;
        });
    }

    /// <summary>
    /// What a player sees: each active object with its text, colour, size and interactable flag.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject node = transform.gameObject;
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                screen.Append("  ");
            }

            screen.Append(node.name);
            string text = node.GetComponent<TMP_InputField>() is TMP_InputField field ? "[" + field.text + "]"
                : node.GetComponent<TMP_Text>()?.text ?? node.GetComponent<Text>()?.text;
            if (text != null)
            {
                screen.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            }

            Graphic graphic = node.GetComponent<Image>() ?? node.GetComponent<RawImage>() ?? (Graphic)node.GetComponent<TMP_Text>();
            if (graphic != null && !graphic.color.Equals(Color.white))
            {
                screen.Append(" colour ").Append(graphic.color);
            }

            Rect rect = ((RectTransform)transform).rect;
            if (rect.width != 0 || rect.height != 0)
            {
                screen.Append(" size ").Append(rect.width).Append('x').Append(rect.height);
            }

            if (node.GetComponent<RawImage>()?.texture is Texture texture)
            {
                screen.Append(" texture ").Append(texture.name);
            }

            if (node.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable)
            {
                screen.Append(" (not interactable)");
            }

            screen.AppendLine();
        }

        return screen.ToString().TrimEnd();
    }
}
