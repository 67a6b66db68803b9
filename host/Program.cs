using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays Unity's part: registers the scenes in build order, loads the main menu, then runs the player's typed
/// commands; at the end of input the game closes as a player closing it would.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.InputEncoding = System.Text.Encoding.UTF8;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Start();
        new CommandReader(Console.In, Console.Out).Run();
        Application.Quit();
    }

    private static bool _registered;

    /// <summary>Registers the scenes (once), loads MainMenu and runs its first frame.</summary>
    public static void Start()
    {
        if (!_registered)
        {
            SceneManager.AddScene("MainMenu", MenuScenes.MainMenu);
            SceneManager.AddScene("Intro", MenuScenes.Intro);
            SceneManager.AddScene("Dungeon", DungeonScene.Load);
            SceneManager.AddScene("Final", MenuScenes.Final);
            _registered = true;
        }
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        Engine.Frame();
    }
}
