/*
 * Ties one seat at the table to a player: playerIndex picks that player's state out of the game
 * controller's current GameState, and index 0 is the local player. SynchronizeUI redraws the phase
 * label, the hand and both goal piles from that state. When the local player is on turn and their
 * groups meet the phase goal, it also asks whether to complete the phase. As a card receiver the
 * seat takes only a dropped skip card, which it passes to the game controller for this player.
 */
using Phase10;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController2 : MonoBehaviour, ICardReceiver
{
    public int playerIndex;
    public GameController2 gameController;
    public HandCardPileController2 handCards;
    public GoalPileController2 firstGoal;
    public GoalPileController2 secondGoal;
    public Text labelName;
    public Text labelPhase;
    public GameObject activeMarker;

    public GameState GameState
    {
        get { return gameController.GameState; }
    }

    // looked up each time, since undo replaces the whole game state
    public PlayerState PlayerState
    {
        get { return GameState.GetPlayerState(playerIndex); }
    }

    public bool IsLocalPlayer
    {
        get { return playerIndex == 0; }
    }

    public bool IsPlayerOnTurn
    {
        get { return GameState.currentPlayerIndex == playerIndex; }
    }

    public void ConfigPlayerUI(PlayerState state)
    {
        if (state == null)
        {
            // fewer players in this game
            this.gameObject.SetActive(false);
            return;
        }

        labelName.text = state.Name;
    }

    public void SetPlayerActive(bool active)
    {
        activeMarker.SetActive(active);
    }

    public void SynchronizeUI()
    {
        PlayerState state = PlayerState;

        if (state == null)
        {
            return;
        }

        labelPhase.text = state.CurrentPhaseName;

        // Cards can be dragged only from the local player's hand, and only while that player is on
        // turn.
        bool dragDisabled = !IsLocalPlayer || !IsPlayerOnTurn;
        handCards.SetCards(gameController.GetCardObjects(state.HandCards, !IsLocalPlayer, dragDisabled));

        firstGoal.SynchronizeUI(state.CurrentPhase.FirstGoal, state.FirstGroup);
        secondGoal.SynchronizeUI(state.CurrentPhase.SecondGoal, state.SecondGroup);

        // The PhaseCompleted check stops the question once it has been confirmed. A cancel leaves
        // the flag false, so the dialog appears again on the next SynchronizeUI.
        if (IsLocalPlayer && IsPlayerOnTurn && !state.PhaseCompleted
            && state.CurrentPhase.IsGoalReached(state.FirstGroup, state.SecondGroup))
        {
            gameController.okDialog.ShowDialog(I18nText.GetI18nString("complete_phase"),
                                               I18nText.GetI18nString("yes"),
                                               CompletePhase,
                                               I18nText.GetI18nString("cancel"),
                                               gameController.okDialog.CloseDialog);
        }
    }

    private void CompletePhase()
    {
        gameController.SaveMovePoint();
        PlayerState.PhaseCompleted = true;
        gameController.SynchronizeUI();
    }

    public void InsertHandcard(CardController2 card, int index)
    {
        // The card is removed before Count is read, so if it came from this same hand the clamp
        // sees one card fewer.
        GameState.RemoveCard(card.Card);

        var cards = PlayerState.HandCards;
        // The clamp keeps the index between 0 and the hand size: index 9 in a hand of 5 inserts at
        // 5, the end, and -1 inserts at 0.
        cards.Insert(Mathf.Clamp(index, 0, cards.Count), card.Card);

        gameController.SynchronizeUI();
    }

    #region ICardReceiver implementation

    public bool OnBeginDrag(CardController2 card)
    {
        // Cards are never dragged out of a player's seat itself.
        return false;
    }

    public void OnCardEnter(CardController2 card)
    {
    }

    public void OnCardOver(CardController2 card)
    {
    }

    public void OnCardDrop(CardController2 card)
    {
        gameController.GiveActionCardToPlayer(playerIndex, card.Card);
    }

    public void OnCardExit(CardController2 card)
    {
    }

    // a skip card of the local player, after drawing, for a player who holds none
    public bool CanEnter(CardController2 card)
    {
        return card.Card.IsSkipCard
            && !IsLocalPlayer
            && GameState.currentPlayerIndex == 0
            && GameState.cardDrawn
            && PlayerState.ActionCard == null;
    }

    #endregion
}
