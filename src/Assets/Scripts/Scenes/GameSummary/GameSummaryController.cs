/*
 * Fills the summary text from the shared game state when the scene starts, one line per player.
 * Continue returns to the main menu once the state names a game winner. Otherwise it starts the
 * next round in that state and then loads the game scene. Escape goes back to the main menu at any
 * time.
 */
using System.Text;
using Phase10;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each player's phase and points after a phase ended, then goes on to the next round.
/// </summary>
public class GameSummaryController : MonoBehaviour
{
    public Text summaryText;
    public SceneLoader sceneLoader;

    private GameState GameState
    {
        get { return ApplicationState.Instance.gameState; }
    }

    void Start()
    {
        StringBuilder text = new StringBuilder();

        foreach (PlayerState ps in GameState.PlayerStates)
        {
            // With round points 10 and 25 and overall points 35, a line reads "Name: phase | 10 25
            // | 35". A player with no rounds yet gives "Name: phase | | 35".
            text.Append(ps.Name).Append(": ").Append(ps.CurrentPhaseName).Append(" |");

            foreach (int points in ps.roundPoints)
            {
                text.Append(' ').Append(points);
            }

            text.Append(" | ").Append(ps.OverallPoints).AppendLine();
        }

        summaryText.text = text.ToString();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            sceneLoader.LoadMainMenuScene(false);
        }
    }

    public void Continue()
    {
        if (GameState.GameWinner != null)
        {
            sceneLoader.LoadMainMenuScene(false);
            return;
        }

        GameState.StartNextRound();
        sceneLoader.LoadGameScene(true);
    }
}
