/*
 * Shows one goal of a player's phase with the cards laid down for it, and acts as a drop target
 * for dragged cards. SynchronizeUI stores the goal and the model's card list, which the drag
 * callbacks then edit directly. Before the phase is completed, a card can go anywhere in the
 * group. Afterwards it can go only at an end where the goal still validates.
 */
using System.Collections.Generic;
using Phase10;
using UnityEngine;
using UnityEngine.UI;

public class GoalPileController2 : MonoBehaviour, ICardReceiver
{
    private Phase10.PhaseGoal phaseGoal;
    public PlayerController2 playerController;
    public Text labelGoal;

    public HorizontalCardLayout2 cardContainer;
    private List<Card> pile;
    private Phase10.PhaseGoal currentGoal;
    private bool firstLayout = true;

    public void SynchronizeUI(PhaseGoal goal, List<Card> pile)
    {
        this.pile = pile;
        this.currentGoal = goal;

        // A null goal hides this pile, for example the second slot of a single-goal phase.
        if (goal == null)
        {
            gameObject.SetActive(false);
            return;
        }

        labelGoal.text = goal == null ? string.Empty : goal.ToString();

        if (pile != null)
        {
            // Goal cards can be dragged only by the local player, on their turn, while their phase
            // is still open.
            bool disableDrag = !playerController.IsLocalPlayer
                                || !playerController.IsPlayerOnTurn
                                || playerController.PlayerState.PhaseCompleted;

            gameObject.SetActive(true);
            var cards = GameController2.Instance.GetCardObjects(pile, false, disableDrag);

            // On the first layout, each card is placed at the container's rect before
            // LayoutChildren runs.
            if (firstLayout)
            {
                firstLayout = false;
                RectTransform containerRect = this.cardContainer.GetComponent<RectTransform>();

                foreach (CardController2 card in cards)
                {
                    containerRect.PositionAndScaleToMatch(card.transform);
                }
            }

            cardContainer.SetCards(cards);
            cardContainer.LayoutChildren(true);

        }
    }

    #region ICardReceiver implementation

    public bool OnBeginDrag(CardController2 card)
    {
        // Puts the placeholder at the dragged card's sibling index, so the gap keeps its place in
        // the row.
        CardController2 placeholder = card.Placeholder;
        placeholder.transform.position = card.transform.position;
        int cardIndex = card.transform.GetSiblingIndex();
        placeholder.transform.SetParent(this.transform);
        placeholder.transform.SetSiblingIndex(cardIndex);

        return true;
    }
    public void OnCardEnter(CardController2 card)
    {
        
    }
    public void OnCardOver(CardController2 card)
    {

        PlayerState playerState = playerController.PlayerState;
        if (playerState.PhaseCompleted)
        {
            // Both checks insert the card into pile temporarily and remove it again, so pile is
            // unchanged afterwards.
            bool canAppend = currentGoal.CanAppendToGroup(this.pile, card.Card);
            bool canPrepend = currentGoal.CanPrependToGroup(this.pile, card.Card);


            // When both ends are valid, the side of the container's position the card is on picks
            // the end. If only prepend is valid, or neither end is, the placeholder goes to the
            // front.
            if (canAppend && canPrepend) {
                if (cardContainer.transform.position.x < card.transform.position.x)
                {
                    // card position is right to the card container
                    canPrepend = false;
                }
                else
                {
                    canAppend = false;
                }
            }

           

            if (canAppend)
            {
                this.cardContainer.AppendChild(card.Placeholder.transform);
            }
            else
            {
                this.cardContainer.PrependChild(card.Placeholder.transform);
            }
        }
        else
        {
            cardContainer.InsertChild(card.Placeholder.transform, card.transform.position);
        }
    }

    public void OnCardDrop(CardController2 card)
    {
        // The placeholder's sibling index is the insert position; an index at or past the end
        // appends instead.
        int cardIndex = card.Placeholder.transform.GetSiblingIndex();

        // The card is removed from its previous place in the model before insertion, so the state
        // doesn't hold it twice.
        playerController.GameState.RemoveCard(card.Card);

        if (pile.Count <= cardIndex)
        {
            pile.Add(card.Card);
        }
        else
        {
            pile.Insert(cardIndex, card.Card);
        }

        playerController.gameController.SynchronizeUI();
    }

    public void OnCardExit(CardController2 card)
    {
        card.Placeholder.transform.SetParent(null);
        cardContainer.LayoutChildren(false);
    }

    /// <summary>
    /// Skip cards are always refused. Another player's pile takes cards only after the local player
    /// completed their phase. A completed pile takes a card only if the group plus that card still
    /// forms exactly one compliant group. An uncompleted pile accepts cards only if it belongs to
    /// the local player.
    /// </summary>
    public bool CanEnter(CardController2 card)
    {
        if (card.Card.IsSkipCard)
            return false;
       
        if(playerController.playerIndex != 0 && !playerController.GameState.GetPlayerState(0).PhaseCompleted )
            return false;

        PlayerState playerState = playerController.PlayerState;
        if (playerState.PhaseCompleted)
        {
            return currentGoal.CanAddCardToGroup(pile, card.Card);
        }

        return playerController.playerIndex == 0;
    }

    #endregion
}
