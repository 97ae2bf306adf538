/*
 * Lets the player choose difficulty, number of players and random phases. It restores the last
 * choices from PlayerPrefs and stores them again when a game starts. StartGame hands the settings
 * to ApplicationState to create the new game.
 */
using Phase10;
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsController : MonoBehaviour
{

    public RectTransform sliderNumberOfPlayers;
    public RectTransform sliderDifficulty;
    public RectTransform toggleRandomPhases;
    public RectTransform textNumberOfPlayers;
    public SceneLoader sceneLoader;

    void Start()
    {
        sliderDifficulty.GetComponent<Slider>().value = PlayerPrefs.GetFloat("difficulty", 0.0f);
        // Defaults when nothing is stored: difficulty 0, four players, random phases off.
        sliderNumberOfPlayers.GetComponent<Slider>().value = PlayerPrefs.GetInt("players", 4);
        toggleRandomPhases.GetComponent<Toggle>().isOn = PlayerPrefs.GetInt("random_phases", 0) != 0;
        UpdateNumberOfPlayers();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape returns to the main menu without starting a game.
            sceneLoader.LoadMainMenuScene(false);
        }
    }

    public void UpdateNumberOfPlayers()
    {
        string nrLabel = I18nText.GetI18nString("number_of_players")
            + sliderNumberOfPlayers.GetComponent<Slider>().value;   

        textNumberOfPlayers.GetComponent<Text>().text = nrLabel;  
    }

    public void StartGame()
    {
        // The player slider holds a float, which the cast truncates to an int.
        GameSettings settings = new GameSettings()
        {
            Difficulty = sliderDifficulty.GetComponent<Slider>().value,
            Players = (int)sliderNumberOfPlayers.GetComponent<Slider>().value,
            RandomPhases = toggleRandomPhases.GetComponent<Toggle>().isOn
        };

        PlayerPrefs.SetFloat("difficulty", settings.Difficulty);
        PlayerPrefs.SetInt("players", settings.Players);
        PlayerPrefs.SetInt("random_phases", settings.RandomPhases ? 1 : 0);

        ApplicationState.Instance.StartNewGame(settings);
        PlayerStatisticsController.IncGamesStarted();
    }
}
