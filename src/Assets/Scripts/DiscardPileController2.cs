/*
 * Drives the discard pile on screen. It mirrors the game state's discard pile into a stacked
 * layout and highlights it when player 0 should act. It also serves as a drop target that accepts
 * value cards once that player has drawn. Dropping a card records the discard and ends the local
 * turn, and tapping the pile asks the game controller to take its top card for the current player.
 */
using Phase10;
using UnityEngine;
using UnityEngine.EventSystems;

public class DiscardPileController2 : MonoBehaviour, IPointerDownHandler, ICardReceiver
{
    public GameController2 gameController;

    public StapleLayout cardContainer;

    public Animator highlighter;

    /// <summary>
    /// Only the first SynchronizeUI call aligns the container's RectTransform to the card objects;
    /// after that this flag stays false.
    /// </summary>
    private bool firstLayout = true;

    public void SynchronizeUI()
    {
        GameState state = gameController.GameState;
        var topCards = gameController.GetCardObjects(state.discardPile.AsList, false, true);

        if (firstLayout)
        {
            var myRect = cardContainer.GetComponent<RectTransform>();

            foreach (var topCard in topCards)
            {
                myRect.PositionAndScaleToMatch(topCard.transform);
            }

            firstLayout = false;
        }

        cardContainer.SetCards(topCards);
        cardContainer.LayoutChildren(true);

        // The pile reacts only on player 0's turn, and only while that player has no pending
        // action card.
        bool humanPlayersTurn = state.currentPlayerIndex == 0 && state.CurrentPlayerState.ActionCard == null;

        if (humanPlayersTurn)
        {
            // Before a draw, the top card pulses to invite taking it; after the draw, the pile
            // highlighter pulses until a card has been discarded.
            if (!state.cardDrawn && cardContainer.transform.childCount > 0)
            {
                CardController2 lastCard =
                    cardContainer.transform.GetChild(cardContainer.transform.childCount - 1)
                        .GetComponent<CardController2>();
                lastCard.Pulsate = state.cardDrawn == false;
            }

            if (state.cardDrawn)
            {
                highlighter.SetBool("pulsate", !state.cardDisposed);
            }
        }
        else
        {
            highlighter.SetBool("pulsate", false);
            highlighter.SetBool("on", false);
        }
    }

    public bool OnBeginDrag(CardController2 card)
    {
        return false;
    }

    public void OnCardEnter(CardController2 card)
    {
        // Previews where the card would land by inserting its placeholder into the stacked layout
        // at the card's current position.
        cardContainer.InsertChild(card.Placeholder.transform, card.transform.position);
    }

    public void OnCardOver(CardController2 card)
    {
    }

    /// <summary>
    /// Detaches the placeholder before the state changes, then records the discard in the game
    /// state and ends the local player's turn.
    /// </summary>
    public void OnCardDrop(CardController2 card)
    {
        card.Placeholder.transform.SetParent(null);
        gameController.GameState.DisposeCard(card.Card);

        gameController.EndLocalPlayerTurn();
    }

    public void OnCardExit(CardController2 card)
    {
        // Takes the placeholder out of the stack and lays out the remaining cards again.
        card.Placeholder.transform.SetParent(null);
        cardContainer.LayoutChildren(false);
    }

    /// <summary>
    /// Accepts a drop only from player 0, only after a card was drawn this turn, and only for value
    /// cards; e.g. a drag made before drawing is refused even for a value card.
    /// </summary>
    public bool CanEnter(CardController2 card)
    {
        GameState state = gameController.GameState;

        if (state.currentPlayerIndex != 0 || !state.cardDrawn)
        {
            return false;
        }

        if (!card.Card.IsValueCard)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tapping stops the top card's pulse and asks the game controller to give the top discard to
    /// the current player.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (cardContainer.transform.childCount > 0)
        {
            CardController2 lastCard =
                cardContainer.transform.GetChild(cardContainer.transform.childCount - 1)
                    .GetComponent<CardController2>();
            lastCard.Pulsate = false;
        }

        gameController.TakeCardFromDisposePileForCurrentPlayer();
    }
}
