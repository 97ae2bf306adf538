/*
 * Drives the game scene: binds four player views and the stock and discard piles to the shared
 * GameState, runs the computer players' turns as a coroutine and shows the end-of-phase dialogs.
 * Every action goes through SynchronizeUI. It lays out all card views from the model, freezes
 * finished groups and reports whether play may continue. Each local move first pushes a deep clone
 * of the state through SaveMovePoint, so UndoLastMove can restore it. Card views are cached per
 * card Id and reused across synchronizations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Phase10;
using UnityEngine;

public class GameController2 : MonoBehaviour
{
    /// <summary>
    /// Cache of card views keyed by Card.Id. Nothing here removes entries, so one view object
    /// follows a card wherever the model moves it.
    /// </summary>
    private Dictionary<int, CardController2> CardGameObjects = new Dictionary<int, CardController2>();
    /// <summary>
    /// Set in Awake so other scripts can reach the controller from their own Start.
    /// </summary>
    public static GameController2 Instance;
    public CardController2 cardPrefab;
    public StockPileController2 stockPile;
    public DiscardPileController2 discardPile;
    public StapleLayout actionCardDiscardPile;
    public PlayerController2 player0, player1, player2, player3;
    public OkDialogController okDialog;
    public GameObject Fireworks;
    public GameObject GameLoseAudio;
    public GameObject PhaseLoseAudio;
    public GameObject PhaseWinAudio;
    public GameObject GameWinAudio;
    public GameObject GameStartAudio;
    public Transform draggedCardContainer;
    public SceneLoader sceneLoader;
    public GameObject tutorial;
    public RectTransform jockerButton;

    public AdManager AdManager;

    public Color cardColor1;
    public Color cardColor2;
    public Color cardColor3;
    public Color cardColor4;
    public Color cardColor5;

    /// <summary>
    /// Built in Start with Color.clear at index 0 followed by the five configured colors, so
    /// indices 1 to 5 map to cardColor1 to cardColor5.
    /// </summary>
    public Color[] Colors;

    /// <summary>
    /// Lets SynchronizeUI play the scene's AudioSource only on its first call.
    /// </summary>
    private bool firstLoad = true;
    private bool _dialogShown;

    /// <summary>
    /// Undo snapshots; each entry is a full deep copy of the state taken before a local action.
    /// </summary>
    private Stack<GameState> moveHistory = new Stack<GameState>();

    public static GameState GameStateStatic
    {
        get
        {
            if (ApplicationState.Instance.gameState == null)
            {
                // create a fallback game state to avoid exceptions
                // in WebGL builds
                ApplicationState.Instance.FakeState();
            }
            
            return ApplicationState.Instance.gameState;
        }
    }

    /// <summary>
    /// Reads the shared state on every access, so when UndoLastMove replaces
    /// ApplicationState.Instance.gameState, the change is seen at once.
    /// </summary>
    public GameState GameState
    {
        get
        {
            return GameStateStatic;
        }
    }

    private void Awake()
    {
        GameController2.Instance = this;
    }

    private void Start()
    {
        FrameRateManager.instance.SetLowFrameRate();

        this.Colors = new Color[] { Color.clear, cardColor1, cardColor2, cardColor3, cardColor4, cardColor5 };

        player0.ConfigPlayerUI(GameState.GetPlayerState(0));
        player1.ConfigPlayerUI(GameState.GetPlayerState(1));
        player2.ConfigPlayerUI(GameState.GetPlayerState(2));
        player3.ConfigPlayerUI(GameState.GetPlayerState(3));

        GameStartAudio.SetActive(true);

        // The tutorial shows only on the first game: the preference defaults to 1 and is set to 0
        // right after being read.
        this.tutorial.SetActive(PlayerPrefs.GetInt("tutorial_enabled", 1) == 1);
        PlayerPrefs.SetInt("tutorial_enabled", 0);

        // The first synchronization is delayed by one second and invoked by method name, so
        // SynchronizeUI must keep that exact name.
        this.Invoke("SynchronizeUI", 1);

        // The wildcard reward button is visible only while a reward video is loaded.
        this.jockerButton.gameObject.SetActive(AdManager.IsRewadVideoLoaded);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowExitGameDialog();
        }
    }

    /// <summary>
    /// Starts the computer turns and shows the wildcard button again if a reward video has become
    /// available.
    /// </summary>
    void MakeAIMoves()
    {
        StartCoroutine(MakeAiMovesImpl());
        if (AdManager.IsRewadVideoLoaded)
        {
            jockerButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Waits gameSpeed seconds between steps. It first advances to the next player, then calls
    /// Game.ComputeNextStep one step at a time until it returns false, re-syncing after each step.
    /// The state is saved here only if the final sync finds no phase end; otherwise
    /// ShowPhaseEndsDialog saves it.
    /// </summary>
    IEnumerator MakeAiMovesImpl()
    {
        float waitTime = AppSettingsController.gameSpeed;

        yield return new WaitForSeconds(waitTime);

        GameState.SelectNextPlayer();
        SynchronizeUI();
        yield return new WaitForSeconds(waitTime);

        // make each AI move with a time break
        while (Game.ComputeNextStep(GameState))
        {
            System.GC.Collect();
            SynchronizeUI();
            yield return new WaitForSeconds(waitTime);
        }

        System.GC.Collect();

        if (SynchronizeUI())
        {
            ApplicationState.Instance.SaveState();
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Checks whenter the current game round or phase has ended. If so return true and display seperate ui for that case.
    /// </summary>
    /// <returns><c>true</c>, if and handle phase end was checked, <c>false</c> otherwise.</returns>
    public bool CheckAndHandlePhaseEnd()
    {
        // A phase winner is checked before a game winner. Either case computes the card points and
        // opens the end dialog.
        PlayerState phaseWinner = GameState.PhaseWinner;

        if (phaseWinner != null)
        {
            GameState.ComputeCardPoints();
            ShowPhaseEndsDialog();
            return true;
        }

        // the had the highest points
        PlayerState gameWinner = GameState.GameWinner;
        if (gameWinner != null)
        {
            GameState.ComputeCardPoints();
            ShowPhaseEndsDialog();
            return true;
        }

        return false;
    }

    PlayerController2 GetPlayerController(int playerIndex)
    {
        switch (playerIndex)
        {
            case 0:
                return player0;
            case 1:
                return player1;
            case 2:
                return player2;
            case 3:
                return player3;
            default:
                return null;
        }
    }

    /// <summary>
    /// Lazy iterator: each card's pile, backside and drag flags are set only as the sequence is
    /// enumerated, and enumerating it again repeats the lookup and the assignments.
    /// </summary>
    public IEnumerable<CardController2> GetCardObjects(List<Card> pile, bool showBackside = false, bool disableDrag = true)
    {
        foreach (Card c in pile)
        {
            CardController2 card = GetCardGameObjectForCard(c, showBackside);
            card.pile = pile;
            card.ShowBackside = showBackside;
            card.dragDisabled = disableDrag;

            yield return card;
        }
    }

    /// <summary>
    /// Synchronizes the GUI with the model. Returns true if AI-Moves should be performed otherwise false.
    /// </summary>
    public bool SynchronizeUI()
    {
        if (firstLoad)
        {
            GetComponent<AudioSource>().Play();
            firstLoad = false;
        }

        player0.SetPlayerActive(GameState.currentPlayerIndex == 0);
        player1.SetPlayerActive(GameState.currentPlayerIndex == 1);
        player2.SetPlayerActive(GameState.currentPlayerIndex == 2);
        player3.SetPlayerActive(GameState.currentPlayerIndex == 3);

        // Every card view is first parked in the drag container. Any card still there after the
        // player and pile syncs below is treated as a played action card, so this step must come
        // before those syncs.
        foreach (CardController2 ctrl in CardGameObjects.Values)
            ctrl.transform.SetParent(draggedCardContainer, true);

        player0.SynchronizeUI();
        player1.SynchronizeUI();
        player2.SynchronizeUI();
        player3.SynchronizeUI();

        stockPile.SynchronizeUI();
        discardPile.SynchronizeUI();

        List<CardController2> actionCardControllers = new List<CardController2>();
        // Collects the leftover children that carry a CardController2 and skips the others.
        for (int i = 0; i < draggedCardContainer.childCount; ++i)
        {
            Transform child = draggedCardContainer.GetChild(i);
            CardController2 card = child.GetComponent<CardController2>();

            if (card == null)
            {
                continue;
            }

            actionCardControllers.Add(card);
        }

        actionCardDiscardPile.SetCards(actionCardControllers);
        actionCardDiscardPile.LayoutChildren(true);

        FreezeCompletedGroups();

        // True means play continues. False means a phase or game end was found and handed to the
        // end dialog.
        return !CheckAndHandlePhaseEnd();
    }

    /// <summary>
    /// Handles only players who completed their phase. It locks each of their goal groups through
    /// FreezeGroup, then reassigns every group card to its cached view so the views show the frozen
    /// cards.
    /// </summary>
    void FreezeCompletedGroups()
    {
        foreach (Phase10.PlayerState playerState in GameState.PlayerStates)
        {
            if (!playerState.PhaseCompleted)
            {
                continue;
            }

            // make sure ech card cannot be dragged inside the groups 
            playerState.CurrentPhase.FirstGoal.FreezeGroup(playerState.FirstGroup);
            SyncCardObjectToCards(playerState.FirstGroup);

            if (playerState.CurrentPhase.SecondGoal != null)
            {
                playerState.CurrentPhase.SecondGoal.FreezeGroup(playerState.SecondGroup);
                SyncCardObjectToCards(playerState.SecondGroup);
            }
        }
    }

    void SyncCardObjectToCards(List<Card> cards)
    {
        foreach (Card card in cards)
        {
            CardController2 cardObject = GetCardGameObjectForCard(card);
            cardObject.Card = card;
        }
    }

    /// <summary>
    /// Reward for watching a video: turns the next stock card into a wildcard and adds it to the
    /// local player's hand (index 0). An undo point is saved first, so undo also takes the reward
    /// back.
    /// </summary>
    public void GiveJockerToPlayer()
    {
        SaveMovePoint();

        Card card = GameState.GetNextCardFromStock(false, false);
        card.Value = Card.JOCKER_VALUE;
        card.color = 5; // again intended to be wildcard (but i lost track)
        GameState.GetPlayerState(0).HandCards.Add(card);

        this.SynchronizeUI();
    }

    /// <summary>
    /// Removes the card from wherever the model holds it and assigns it as the target player's
    /// ActionCard. It then ends the local turn, which starts the computer moves if play continues.
    /// </summary>
    public void GiveActionCardToPlayer(int playerIndex, Card card)
    {
        SaveMovePoint();

        GameState.RemoveCard(card);
        GameState.GetPlayerState(playerIndex).ActionCard = card;
        EndLocalPlayerTurn();
    }

    // always from the local player perspective
    public void TakeCardFromStockForCurrentPlayer()
    {

        // The snapshot is taken before the draw, so undo puts the card back on the stock.
        this.SaveMovePoint();
        GameState.TakeCardFromStock();
        SynchronizeUI();
    }

    // from the local player perspective
    public void TakeCardFromDisposePileForCurrentPlayer()
    {
        this.SaveMovePoint();
        GameState.TakeCardFromDisposePile();
        SynchronizeUI();
    }

    /// <summary>
    /// Only from the localPlayers perspective possible!
    /// </summary>
    public void EndLocalPlayerTurn()
    {
        GameState.GetPlayerState(0).ActionCard = null;
        // sync and make ai's do theirs moves
        if (SynchronizeUI())
        {
            MakeAIMoves();
        }
    }

    public void ShowRewardedVideoDialog()
    {
        this.okDialog.ShowDialog(I18nText.GetI18nString("rewarded_video"),
                                 I18nText.GetI18nString("ok"),
                                 ShowRewardVideo,
                                 I18nText.GetI18nString("cancel"),
                                 okDialog.CloseDialog);
    }

    private void ShowRewardVideo()
    {
        // Hides the button before the video plays; GiveJockerToPlayer is passed to AdManager as
        // the completion callback.
        this.jockerButton.gameObject.SetActive(false);
        AdManager.ShowRewardVideo(GiveJockerToPlayer);
    }

    void ShowPhaseEndsDialog()
    {

        if (_dialogShown)
        {
            return;
        }

        // since its phase end and we do the evalutation at each AI move,
        // we might enter this multiple time so we keep track of that
        _dialogShown = true;

        UnityEngine.Events.UnityAction okAction = LoadMainMenu;
        string text = string.Empty;

        // the had the highest points
        PlayerState gameWinner = GameState.GameWinner;
        // A game win takes priority over a phase win. A local win counts as won in the statistics
        // and triggers fireworks; any other winner counts as lost.
        if (gameWinner != null)
        {
            int index = GameState.GetPlayerIndex(gameWinner);
            if (index == 0)
            {
                text = I18nText.GetI18nString("you_won_the_game");
                PlayerStatisticsController.IncGamesWon();
                Fireworks.SetActive(true);
                GameWinAudio.SetActive(true);
            }
            else
            {
                text = I18nText.GetI18nString("game_winner") + gameWinner.Name;
                PlayerStatisticsController.IncGamesLost();
                GameLoseAudio.SetActive(true);
            }

            okAction = ShowCurrentGameSummary;
        }
        else
        {
            // the player who is placed at first had the highest points
            PlayerState phaseWinnerState = GameState.PhaseWinner;
            if (phaseWinnerState == null)
            {
                return;
            }

            // A phase result leaves the statistics unchanged and only picks the win or lose sound.
            int index = GameState.GetPlayerIndex(phaseWinnerState);
            if (index == 0)
            {
                text = I18nText.GetI18nString("you_won_the_phase");
                PhaseWinAudio.SetActive(true);
            }
            else
            {
                text = I18nText.GetI18nString("phase_winner") + phaseWinnerState.Name;
                PhaseLoseAudio.SetActive(true);
            }

            okAction = ShowCurrentGameSummary;
        }

        print(text);
        ApplicationState.Instance.SaveState();

        // OK first shows an interstitial through AdManager when possible, then runs okAction,
        // which both branches above set to the game summary.
        this.okDialog.ShowDialog(text,
            I18nText.GetI18nString("ok"), () => this.ShowInterstitial(okAction), null, null);
    }

    private void ShowInterstitial(UnityEngine.Events.UnityAction afterClose)
    {
        this.AdManager.ShowInterstitialIfPossible(() => afterClose());
    }

    public void ShowCurrentGameSummary()
    {
        sceneLoader.LoadGameSummaryScene(true);
    }

    /// <summary>
    /// Returns the cached view for card.Id after refreshing its Card, stopping the pulsate
    /// animation and applying the backside flag. A card seen for the first time gets a new view
    /// spawned at the stock pile, named after the card and cached.
    /// </summary>
    public CardController2 GetCardGameObjectForCard(Card card, bool backside = false)
    {
        CardController2 cardObject = null;

        if (CardGameObjects.ContainsKey(card.Id))
        {
            cardObject = CardGameObjects[card.Id];
     
            cardObject.Card = card;
            cardObject.GetComponent<Animator>().SetBool("pulsate", false);
            cardObject.ShowBackside = backside;

            return cardObject;
        }

        cardObject = CreateNewCardObject(card);

        cardObject.Card = card;
        cardObject.ShowBackside = backside;

        cardObject.gameObject.name = card.ToString();
        CardGameObjects[card.Id] = cardObject;

        return cardObject;
    }

    private CardController2 CreateNewCardObject(Card card)
    {

        GameObject newCard = GameObject.Instantiate(cardPrefab.gameObject);
        CardController2 cardObject = newCard.GetComponent<CardController2>();

        // a new card always spawns at the stock pile
        RectTransformExtensions.PositionAndScaleToMatch(stockPile.GetComponent<RectTransform>(), cardObject.transform);

        return cardObject;
    }

    public void ShowExitGameDialog()
    {
        this.okDialog.ShowDialog(I18nText.GetI18nString("exit_game"),
                                         I18nText.GetI18nString("yes"),
                                         LoadMainMenu,
                                         I18nText.GetI18nString("cancel"),
                                         okDialog.CloseDialog);
    }

    public void LoadMainMenu()
    {

        sceneLoader.LoadMainMenuScene(true);


    }

    /// <summary>
    /// A deep clone is pushed so later changes to the live state don't alter the snapshot.
    /// </summary>
    public void SaveMovePoint()
    {
        moveHistory.Push(GameState.DeepClone());
    }

    public void UndoLastMove()
    {

        if (GameState.currentPlayerIndex != 0)
        {
            // only possible at local player turn
            return;
        }

        // Stops any running AI coroutine so it can't keep acting on the state that is about to be
        // replaced.
        StopAllCoroutines();

        if (moveHistory.Count > 0)
        {
            // With an empty history the current state is kept and only re-synced.
            ApplicationState.Instance.gameState = moveHistory.Pop();
        }

        SynchronizeUI();
    }
}
