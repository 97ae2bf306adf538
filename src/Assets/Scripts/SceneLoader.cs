/*
 * Loads the app's scenes by name, with one public method for each scene and one that quits, and
 * can save the current game state first. The save is skipped while no game state exists, as on a
 * first start, because SaveState needs a state to write.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadMainMenuScene(bool saveState)
    {
        LoadScene("MainMenu", saveState);
    }

    public void LoadGameSettingsScene(bool saveState)
    {
        LoadScene("GameSettings", saveState);
    }

    public void LoadGameScene(bool saveState)
    {
        LoadScene("Game", saveState);
    }

    public void LoadPlayerStatisticsScene(bool saveState)
    {
        LoadScene("PlayerStatistics", saveState);
    }

    public void LoadGameSummaryScene(bool saveState)
    {
        LoadScene("GameSummary", saveState);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    private void LoadScene(string sceneName, bool saveState)
    {
        if (saveState && ApplicationState.Instance.gameState != null)
        {
            ApplicationState.Instance.SaveState();
        }

        SceneManager.LoadScene(sceneName);
    }
}
