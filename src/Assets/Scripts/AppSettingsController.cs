using UnityEngine;

public class AppSettingsController : MonoBehaviour
{
    /// <summary>
    /// Seconds between two moves of the computer players.
    /// </summary>
    public static float gameSpeed = 1f;
}
