using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part. Builds the scenes, loads the one asked for (build index, default
/// 0), then runs a frame after each typed command until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        EngineLoop.RunFrame(Commands.FrameStep);
        var commands = new Commands();
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = commands.Execute(line);
            if (output != null)
            {
                Console.WriteLine(output);
            }
        }
    }
}
