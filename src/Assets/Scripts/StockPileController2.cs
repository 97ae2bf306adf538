/*
 * Makes the stock pile pulsate while player 0 is on turn, holds no action card and has not yet
 * drawn. A tap on the pile asks the game controller to draw for whoever is on turn.
 */
using Phase10;
using UnityEngine;
using UnityEngine.EventSystems;

public class StockPileController2 : MonoBehaviour, IPointerDownHandler
{
    public GameController2 gameController;

    public Animator highlighter;

    public void SynchronizeUI()
    {
        GameState state = gameController.GameState;
        bool humanPlayersTurn = state.currentPlayerIndex == 0 && state.CurrentPlayerState.ActionCard == null;

        highlighter.SetBool("pulsate", humanPlayersTurn && !state.cardDrawn);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        gameController.TakeCardFromStockForCurrentPlayer();
    }
}
