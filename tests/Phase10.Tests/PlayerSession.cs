using System;
using System.IO;
using Phase10;

// Plays through the Player, as a user types, with its own data folder.
public class PlayerSession
{
    public readonly string DataDir;
    public readonly Player Player;

    public PlayerSession(string dataDir = null, string language = "en_US.UTF-8")
    {
        // a new folder per session unless one is given; the variables are process-wide, so the
        // latest session's values hold
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "phase10-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("PHASE10_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("LANG", language);
        Player = new Player();
    }

    public GameState State
    {
        // read from the ApplicationState singleton, so it is whatever game is current
        get { return ApplicationState.Instance.gameState; }
    }

    public PlayerState Local
    {
        get { return State.GetPlayerState(0); }
    }

    // runs the commands; returns what the last one printed
    public string Do(params string[] commands)
    {
        string output = null;
        foreach (string command in commands)
        {
            // earlier outputs are dropped; with no commands, null
            output = Player.Execute(command);
        }

        return output;
    }

    public string Show()
    {
        return Do("show");
    }

    // a new game from the main menu, the tutorial closed; the cards are dealt after `arrange`
    public void StartGame(int players, Action<GameState> arrange = null)
    {
        Do("click New game", "slider Players " + players, "click Play", "click Tutorial OK");
        if (arrange != null)
        {
            arrange(State);
        }

        Do("wait 1");
    }

    /// <summary>
    /// the caller picks the id; nothing here keeps it unique
    /// </summary>
    public static Card C(int id, int value, int color = 1)
    {
        return new Card(id, value, color);
    }
}
