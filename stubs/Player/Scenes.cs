// Stands in for the Unity scene files: the host registers a builder for each scene that SceneLoader
// loads, holding the objects, components and wiring that the scene would hold. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // the layer of the card receivers: the piles and the players
    public const int ReceiverLayer = 8;

    // the card colours 1 to 5 (5: jokers and skip cards)
    public static readonly Color[] CardColors = { Color.red, Color.blue, Color.green, Color.yellow, Color.black };
    public static readonly string[] CardColorNames = { "red", "blue", "green", "yellow", "black" };

    public static void Register()
    {
        SceneManager.RegisterSceneBuilder("MainMenu", BuildMainMenu);
        SceneManager.RegisterSceneBuilder("GameSettings", BuildGameSettings);
        SceneManager.RegisterSceneBuilder("Game", BuildGame);
        SceneManager.RegisterSceneBuilder("PlayerStatistics", BuildPlayerStatistics);
        SceneManager.RegisterSceneBuilder("GameSummary", BuildGameSummary);
    }

    private static void BuildMainMenu()
    {
        MakeCamera();
        Transform menu = Make("Main menu", null).transform;
        SceneLoader loader = menu.gameObject.AddComponent<SceneLoader>();
        MainMenuController controller = menu.gameObject.AddComponent<MainMenuController>();
        controller.sceneLoader = loader;
        controller.versionLabel = MakeText("Version", menu, string.Empty, false);

        MakeButton("New game", menu, "new_game", () => loader.LoadGameSettingsScene(false));
        controller.buttonResumeGame = MakeButton("Resume", menu, "resume_game", () => loader.LoadGameScene(false))
            .GetComponent<RectTransform>();
        MakeButton("Statistics", menu, "game_stats", () => loader.LoadPlayerStatisticsScene(false));
        MakeButton("Exit", menu, "Exit", controller.Exit);
    }

    private static void BuildGameSettings()
    {
        MakeCamera();
        Transform root = Make("Game settings", null).transform;
        SceneLoader loader = root.gameObject.AddComponent<SceneLoader>();
        GameSettingsController controller = root.gameObject.AddComponent<GameSettingsController>();
        controller.sceneLoader = loader;

        controller.textNumberOfPlayers = MakeText("Players label", root, string.Empty, false).GetComponent<RectTransform>();
        Slider players = MakeSlider("Players", root, 2, 4, true);
        players.onValueChanged.AddListener(value => controller.UpdateNumberOfPlayers());
        controller.sliderNumberOfPlayers = players.GetComponent<RectTransform>();

        MakeText("Difficulty label", root, "difficulty", true);
        controller.sliderDifficulty = MakeSlider("Difficulty", root, 0, 100, false).GetComponent<RectTransform>();

        GameObject toggle = MakeRect("Random phases", root, 0, 0, 1, 1).gameObject;
        toggle.AddComponent<Toggle>();
        MakeText("Random phases label", toggle.transform, "random_phases", true);
        controller.toggleRandomPhases = toggle.GetComponent<RectTransform>();

        Button play = MakeButton("Play", root, "play", controller.StartGame);
        play.onClick.AddListener(() => loader.LoadGameScene(false));
    }

    private static void BuildGame()
    {
        // the table: 32 x 18 world units, the camera keeps it in sight
        RectTransform table = MakeRect("Table", null, 0, 0, 32, 18);
        MakeCamera().gameObject.AddComponent<CameraScaler>().rectToBeVisible = table;
        Make("FrameRateManager", null).AddComponent<FrameRateManager>();

        GameObject game = Make("Game", null);
        game.AddComponent<AudioSource>();
        GameController2 controller = game.AddComponent<GameController2>();
        controller.sceneLoader = game.AddComponent<SceneLoader>();
        controller.AdManager = game.AddComponent<AdManager>();
        controller.cardPrefab = MakeCardPrefab();
        controller.cardColor1 = CardColors[0];
        controller.cardColor2 = CardColors[1];
        controller.cardColor3 = CardColors[2];
        controller.cardColor4 = CardColors[3];
        controller.cardColor5 = CardColors[4];

        RectTransform stock = MakeRect("Stock", table, -6, 0, 2, 3);
        stock.gameObject.AddComponent<SpriteRenderer>().size = new Vector2(2, 3);
        controller.stockPile = stock.gameObject.AddComponent<StockPileController2>();
        controller.stockPile.gameController = controller;
        controller.stockPile.highlighter = stock.gameObject.AddComponent<Animator>();

        RectTransform discard = MakeReceiver("Discard", table, -2, 0, 2, 3);
        controller.discardPile = discard.gameObject.AddComponent<DiscardPileController2>();
        controller.discardPile.gameController = controller;
        controller.discardPile.cardContainer = discard.gameObject.AddComponent<StapleLayout>();
        controller.discardPile.highlighter = discard.gameObject.AddComponent<Animator>();

        controller.actionCardDiscardPile = MakeRect("Skip cards", table, 2, 0, 2, 3).gameObject.AddComponent<StapleLayout>();

        controller.player0 = MakePlayer(0, table, controller);
        controller.player1 = MakePlayer(1, table, controller);
        controller.player2 = MakePlayer(2, table, controller);
        controller.player3 = MakePlayer(3, table, controller);

        // dragged cards and cards in no pile lie in front of everything
        controller.draggedCardContainer = Make("Dragged cards", null).transform;
        controller.draggedCardContainer.position = new Vector3(0, 0, -50);

        MakeButton("Menu", table, "menu", controller.ShowExitGameDialog);
        MakeButton("Undo", table, "undo", controller.UndoLastMove);
        controller.jockerButton = MakeButton("Joker", table, "get_jocker", controller.ShowRewardedVideoDialog)
            .GetComponent<RectTransform>();

        GameObject tutorial = Make("Tutorial", null);
        foreach (string key in new[] { "tut_take_card_from_here", "tut_collect_cards_here", "tut_discard_card_here", "tut_hit_cards_here" })
        {
            MakeText(key, tutorial.transform, key, true);
        }

        MakeButton("Tutorial OK", tutorial.transform, "ok", () => tutorial.SetActive(false));
        controller.tutorial = tutorial;

        controller.okDialog = MakeDialog();

        controller.Fireworks = MakeInactive("Fireworks", false);
        controller.GameStartAudio = MakeInactive("Game start audio", true);
        controller.GameWinAudio = MakeInactive("Game win audio", true);
        controller.GameLoseAudio = MakeInactive("Game lose audio", true);
        controller.PhaseWinAudio = MakeInactive("Phase win audio", true);
        controller.PhaseLoseAudio = MakeInactive("Phase lose audio", true);
    }

    private static void BuildPlayerStatistics()
    {
        MakeCamera();
        Transform root = Make("Statistics", null).transform;
        PlayerStatisticsController controller = root.gameObject.AddComponent<PlayerStatisticsController>();
        controller.sceneLoader = root.gameObject.AddComponent<SceneLoader>();
        controller.rankingsServiceUrl = Environment.GetEnvironmentVariable("PHASE10_RANKINGS_URL") ?? "http://127.0.0.1:8089/";

        MakeText("Title", root, "game_stats", true);
        controller.gamesStarted = MakeStatisticsRow("Games started", root, "games_started");
        controller.gamesWon = MakeStatisticsRow("Games won", root, "games_won");
        controller.gamesLost = MakeStatisticsRow("Games lost", root, "games_lost");
        controller.worldRank = MakeStatisticsRow("World rank", root, "world_rank");
        controller.worldRank.text = "-";
    }

    private static void BuildGameSummary()
    {
        MakeCamera();
        Transform root = Make("Summary", null).transform;
        GameSummaryController controller = root.gameObject.AddComponent<GameSummaryController>();
        controller.sceneLoader = root.gameObject.AddComponent<SceneLoader>();
        controller.summaryText = MakeText("Summary text", root, string.Empty, false);
        MakeButton("Continue", root, "Continue", controller.Continue);
    }

    private static PlayerController2 MakePlayer(int index, Transform table, GameController2 gameController)
    {
        // the local player at the bottom, the computer players side by side at the top
        float x = index == 0 ? 0 : -11 + 11 * (index - 1);
        string name = "Player " + index;

        RectTransform player = index == 0 ? MakeReceiver(name, table, -14, -7.2f, 3, 1.5f)
                                          : MakeReceiver(name, table, x, 8, 9, 1.5f);
        PlayerController2 controller = player.gameObject.AddComponent<PlayerController2>();
        controller.playerIndex = index;
        controller.gameController = gameController;
        controller.labelName = MakeText(name + " name", player, string.Empty, false);
        controller.labelPhase = MakeText(name + " phase", player, string.Empty, false);
        controller.activeMarker = MakeText(name + " turn", player, "on turn", false).gameObject;

        RectTransform hand = index == 0 ? MakeReceiver(name + " hand", player, 0, -7.2f, 24, 3)
                                        : MakeReceiver(name + " hand", player, x, 5.75f, 9, 2.5f);
        controller.handCards = hand.gameObject.AddComponent<HandCardPileController2>();
        controller.handCards.playerController = controller;
        controller.handCards.playersHandcards = index == 0;
        controller.handCards.cardContainer = hand.gameObject.AddComponent<HorizontalCardLayout2>();

        controller.firstGoal = index == 0 ? MakeGoal(name + " goal 1", player, controller, -6, -3.5f, 11, 2.5f)
                                          : MakeGoal(name + " goal 1", player, controller, x - 2.4f, 3, 4.6f, 2);
        controller.secondGoal = index == 0 ? MakeGoal(name + " goal 2", player, controller, 6, -3.5f, 11, 2.5f)
                                           : MakeGoal(name + " goal 2", player, controller, x + 2.4f, 3, 4.6f, 2);
        return controller;
    }

    private static GoalPileController2 MakeGoal(string name, Transform parent, PlayerController2 player,
        float x, float y, float width, float height)
    {
        RectTransform goal = MakeReceiver(name, parent, x, y, width, height);
        GoalPileController2 controller = goal.gameObject.AddComponent<GoalPileController2>();
        controller.playerController = player;
        controller.labelGoal = MakeText(name + " label", goal, string.Empty, false);
        controller.cardContainer = MakeRect(name + " cards", goal, x, y, width, height).gameObject
            .AddComponent<HorizontalCardLayout2>();
        return controller;
    }

    private static CardController2 MakeCardPrefab()
    {
        // a prefab is no object of the scene: it lies in an inactive holder
        GameObject prefabs = Make("Prefabs", null);
        // Unity keeps a prefab as an asset that outlives scene loads. This holder is destroyed
        // with the scene like any other object, and a new one is built each time Game loads.
        prefabs.SetActive(false);

        GameObject card = Make("Card", prefabs.transform);
        // Unity's SpriteRenderer uses size only in sliced or tiled draw mode. With no sprite set,
        // as here, its bounds are empty in Unity.
        card.AddComponent<SpriteRenderer>().size = new Vector2(2, 3);
        card.AddComponent<Animator>();
        card.AddComponent<AudioSource>();
        CardController2 controller = card.AddComponent<CardController2>();
        controller.maskToHit = 1 << ReceiverLayer;

        controller.backSide = Make("Back", card.transform);
        controller.backSide.AddComponent<SpriteRenderer>().size = new Vector2(2, 3);
        controller.foreSide = Make("Face", card.transform);
        controller.centerText = Make("Center text", controller.foreSide.transform).AddComponent<TextMesh>();
        controller.leftEdgeText = Make("Left edge text", controller.foreSide.transform).AddComponent<TextMesh>();
        controller.rightEdgeText = Make("Right edge text", controller.foreSide.transform).AddComponent<TextMesh>();
        controller.colorFill = Make("Color fill", controller.foreSide.transform).AddComponent<SpriteRenderer>();
        controller.colorFill.size = new Vector2(1.8f, 2.8f);
        return controller;
    }

    private static OkDialogController MakeDialog()
    {
        GameObject dialog = Make("Dialog", null);
        dialog.AddComponent<Animator>().SetBool("hidden", true);
        OkDialogController controller = dialog.AddComponent<OkDialogController>();
        controller.textField = MakeText("Dialog text", dialog.transform, string.Empty, false);
        controller.btOk = MakeButton("OK", dialog.transform, "ok", null);
        controller.btCancel = MakeButton("Cancel", dialog.transform, "cancel", null);
        return controller;
    }

    private static Text MakeStatisticsRow(string name, Transform parent, string key)
    {
        MakeText(name + " label", parent, key, true);
        return MakeText(name, parent, "0", false);
    }

    private static Camera MakeCamera()
    {
        // The object gets no MainCamera tag. In Unity, Camera.main finds only a camera with that
        // tag, so it would return null for this one.
        Camera camera = Make("Main Camera", null).AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    private static GameObject MakeInactive(string name, bool audio)
    {
        GameObject inactive = Make(name, null);
        if (audio)
        {
            inactive.AddComponent<AudioSource>();
        }

        inactive.SetActive(false);
        return inactive;
    }

    private static GameObject Make(string name, Transform parent)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        return made;
    }

    private static RectTransform MakeRect(string name, Transform parent, float x, float y, float width, float height)
    {
        RectTransform rect = Make(name, parent).AddComponent<RectTransform>();
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    // a pile or player that dragged cards can be dropped on
    private static RectTransform MakeReceiver(string name, Transform parent, float x, float y, float width, float height)
    {
        RectTransform rect = MakeRect(name, parent, x, y, width, height);
        rect.gameObject.layer = ReceiverLayer;
        rect.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return rect;
    }

    private static Text MakeText(string name, Transform parent, string text, bool translated)
    {
        Text label = MakeRect(name, parent, 0, 0, 1, 1).gameObject.AddComponent<Text>();
        label.text = text;
        if (translated)
        {
            label.gameObject.AddComponent<I18nText>();
        }

        return label;
    }

    private static Button MakeButton(string name, Transform parent, string key, UnityAction onClick)
    {
        Button button = MakeRect(name, parent, 0, 0, 1, 1).gameObject.AddComponent<Button>();
        MakeText(name + " label", button.transform, key, true);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }

        return button;
    }

    private static Slider MakeSlider(string name, Transform parent, float min, float max, bool wholeNumbers)
    {
        Slider slider = MakeRect(name, parent, 0, 0, 1, 1).gameObject.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = wholeNumbers;
        return slider;
    }
}
