/*
 * Keeps per-device game counters in PlayerPrefs, shows them on a statistics screen, then asks a
 * remote service for the player's rank. Static members read and increment the counters, so other
 * code can update them without an instance. Start fills the text fields and launches a coroutine
 * that posts the client id and win count, then writes a numeric reply into the rank field. Escape
 * returns to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerStatisticsController : MonoBehaviour {

    public string rankingsServiceUrl;
    public Text gamesStarted;
    public Text gamesWon;
    public Text gamesLost;
    public Text worldRank;
    public SceneLoader sceneLoader;

    public static String ClientLabel {
        get {
            return PlayerPrefs.GetString("client_label");
        }
        set {
            PlayerPrefs.SetString("client_label", value);
        }
    }

    public static void IncGamesStarted() {
        IncValue("games_started");
    }

    public static int GamesStarted {
        get {
            return PlayerPrefs.GetInt("games_started", 0);
        }
    }

    public static void IncGamesWon() {
        IncValue("games_won");
    }

    public static int GamesWon {
        get {
            return PlayerPrefs.GetInt("games_won", 0);
        }
    }

    public static void IncGamesLost() {
        IncValue("games_lost");
    }

    public static int GamesLost {
        get {
            return PlayerPrefs.GetInt("games_lost", 0);
        }
    }

    /// <summary>
    /// A missing key reads as 0, so the first call stores 1.
    /// </summary>
    private static void IncValue(string name) {
        var value = PlayerPrefs.GetInt(name, 0);
        PlayerPrefs.SetInt(name, ++value);
    }

    /// <summary>
    /// The id is created on first read and stored, so later reads return the same string; an empty
    /// stored value is treated as missing and replaced.
    /// </summary>
    public string ClientId {
        get {
            string cid = PlayerPrefs.GetString("client_id");
            if (String.IsNullOrEmpty(cid)) {
                cid = new System.Random().NextDouble().ToString();
                PlayerPrefs.SetString("client_id", cid);
            }
            return cid;
        }
    }

    void Start() {
        gamesStarted.text = GamesStarted.ToString();
        gamesWon.text = GamesWon.ToString();
        gamesLost.text = GamesLost.ToString();
        RequestPlayerRankings();
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            sceneLoader.LoadMainMenuScene(false);
        }
    }

    public void RequestPlayerRankings() {
        StartCoroutine(RequestPlayerRankingsImpl());
    }

    /// <summary>
    /// The rank text changes only when the request isn't flagged as a network error and the whole
    /// reply parses as an integer; otherwise the field keeps its earlier text.
    /// </summary>
    IEnumerator RequestPlayerRankingsImpl() {
        var bean = new PlayerStatisticsBean {
            clientId = ClientId,
            clientLabel = ClientLabel,
            gamesStarted = PlayerStatisticsController.GamesStarted,
            gamesWon = PlayerStatisticsController.GamesWon,
            gamesLost = PlayerStatisticsController.GamesLost,
            appVersion = Application.version
        };
        string json = JsonUtility.ToJson(bean);
        WWWForm form = new WWWForm();
        form.AddField("cid", ClientId);
        form.AddField("score", GamesWon);
        UnityWebRequest post = UnityWebRequest.Post(rankingsServiceUrl, form);
        // Suspends the coroutine until the request finishes.
        yield return post.Send();
        if (post.isNetworkError) {
            Debug.Log(post.error);
        } else {
            string response = DownloadHandlerBuffer.GetContent(post);
            int rankResolved;
            if (Int32.TryParse(response, out rankResolved)) {
                worldRank.text = rankResolved.ToString();
            }
        }
        // Reached on both branches, so the request is released whether it failed or not.
        post.Dispose();
    }
}
