/*
 * Drives the main menu. On start it caps the frame rate, loads saved state, shows the resume
 * button only for a saved game that has no winner yet, and labels the app and engine versions.
 * Each frame it sends Escape, which is also the Android back button, to the scene loader's quit
 * routine. A static helper detects Amazon-made Android devices, and a visibility handler pauses or
 * resumes game time.
 */
using System.Linq;
using Phase10;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public RectTransform buttonResumeGame;

    public SceneLoader sceneLoader;

    public Text versionLabel;

    /// <summary>
    /// Run on amazon fire.
    /// </summary>
    /// <returns><c>true</c>, if on amazon fire, <c>false</c> otherwise.</returns>
    public static bool RunningOnAmazonFire()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }

        // Reads the static MANUFACTURER field of android.os.Build through JNI. The platform check
        // above keeps this code from running anywhere other than Android. A null manufacturer
        // yields false. The match is a case-insensitive substring test, so "Amazon" matches.
        AndroidJavaObject buildClass = new AndroidJavaObject("android.os.Build");
        string manufacturer = buildClass.GetStatic<string>("MANUFACTURER");
        return manufacturer == null ? false : manufacturer.ToLower().Contains("amazon");
    }

    /// <summary>
    /// A timeScale of 0 freezes time-based updates and animations while the game is hidden. A
    /// timeScale of 1 restores normal speed when it is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {   // pause game when hidden
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 30;

        // hide resume if there is no previous game
        ApplicationState.Instance.LoadState();
        if (ApplicationState.Instance.gameState != null && ApplicationState.Instance.gameState.GameWinner == null)
        {
            buttonResumeGame.gameObject.SetActive(true);
        }
        else
        {
            buttonResumeGame.gameObject.SetActive(false);
        }

        versionLabel.text = Application.version + " [" + Application.unityVersion + "]";
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.sceneLoader.QuitApplication();
        }
    }

    public void Exit()
    {
        Application.Quit();
    }
}
