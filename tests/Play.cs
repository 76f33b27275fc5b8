/*
 * Gives each test a fresh engine state and a command interpreter, plus static lookups that read
 * shown objects by path. Tests call Start to load a scene, then Do or Say to play commands, then
 * the helpers to inspect results. The engine loop and scene state are static, which is why
 * parallel test runs are switched off below.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene of the example afresh and plays it through the example's typed commands.
/// </summary>
public abstract class Play
{
    /// <summary>
    /// One interpreter per test instance; its commands act on whichever scene Start last loaded.
    /// </summary>
    private readonly Commands game = new Commands();

    protected void Start(int scene)
    {
        // Resetting before registering and loading keeps state from a previous test from carrying
        // over.
        EngineLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // One frame runs so the loaded scene's objects can be found before the first lookup.
        EngineLoop.RunFrame(Commands.FrameStep);
    }

    /// <summary>
    /// Runs commands that must print nothing, such as a click on a shown, interactable button.
    /// </summary>
    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Any non-null result is printed output, which here counts as a failure.
            Assert.Null(game.Execute(line));
        }
    }

    protected string Say(string line)
    {
        // Returns the printed output for tests that expect a message.
        return game.Execute(line);
    }

    protected static bool Shown(string path)
    {
        // A null lookup counts as not shown.
        return Commands.Find(path) != null;
    }

    protected static string Text(string path)
    {
        GameObject node = Commands.Find(path);
        Assert.True(node != null, path + " is not shown");
        // Reads an input field first, then TextMeshPro text, then legacy UI text.
        return node.GetComponent<TMP_InputField>()?.text ?? node.GetComponent<TMP_Text>()?.text ?? node.GetComponent<Text>().text;
    }

    protected static Color Colour(string path)
    {
        return Commands.Find(path).GetComponent<Graphic>().color;
    }

    protected static bool Interactable(string path)
    {
        return Commands.Find(path).GetComponent<Selectable>().interactable;
    }

    protected static string[] Children(string path, string textPath = null)
    {
        Transform parent = Commands.Find(path).transform;
        // With textPath set, each child's text comes from its direct child of that name rather
        // than from the child itself.
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i))
            .Select(child => textPath == null ? child.GetComponent<Text>().text : FindBelow(child, textPath).GetComponent<TMP_Text>().text).ToArray();
    }

    protected static Transform FindBelow(Transform parent, string name)
    {
        // Searches direct children only; First throws when no child matches.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).First(child => child.name == name);
    }

    protected static void Click(Transform button)
    {
        // Invokes the listeners directly, then runs one frame so their effects apply.
        button.GetComponent<Button>().onClick.Invoke();
        EngineLoop.RunFrame(Commands.FrameStep);
    }
}
