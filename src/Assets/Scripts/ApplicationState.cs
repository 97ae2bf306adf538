/*
 * Keeps one game state shared by every scene through a single instance made on first use, and
 * moves it to and from a file in Unity's persistent data folder. StartNewGame builds a fresh state
 * and saves it at once, while FakeState builds one without saving.
 */
using System;
using System.IO;
using Phase10;
using UnityEngine;

/// <summary>
/// Holds the state of the current game across the scenes and keeps it on disk.
/// </summary>
public class ApplicationState
{
    private static ApplicationState instance;

    public GameState gameState;

    public static ApplicationState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ApplicationState();
            }

            return instance;
        }
    }

    private static string StateFile
    {
        get { return Path.Combine(Application.persistentDataPath, "gamestate.dat"); }
    }

    public void LoadState()
    {
        // Cleared first, so a missing or unreadable file leaves no state at all rather than the
        // one loaded before.
        gameState = null;

        if (!File.Exists(StateFile))
        {
            Debug.Log("No saved game state");
            return;
        }

        try
        {
            using (Stream input = File.OpenRead(StateFile))
            {
                gameState = GameState.Deserialize(input);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Saved game state unreadable: " + e.Message);
        }
    }

    public void SaveState()
    {
        using (Stream output = File.Create(StateFile))
        {
            // Throws when no state is set, after File.Create has already emptied the file, which
            // is why SceneLoader checks for null before saving.
            gameState.Serialize(output);
        }
    }

    public void StartNewGame(GameSettings settings)
    {
        gameState = Game.StartNewGame(settings);
        SaveState();
    }

    public void FakeState()
    {
        gameState = Game.StartNewGame(new GameSettings());
    }
}
