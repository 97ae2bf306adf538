/*
 * Lays out a player's hand cards. For the local player's own hand on their turn, it also acts as a
 * drop target for reordering or returning cards. A dropped card goes to
 * PlayerController2.InsertHandcard at the placeholder's position.
 */
using System.Collections;
using System.Collections.Generic;
using Phase10;
using UnityEngine;

public class HandCardPileController2 : MonoBehaviour, ICardReceiver
{
    public PlayerController2 playerController;
    public HorizontalCardLayout2 cardContainer;

    /// <summary>
    /// Only the pile flagged as the local player's hand accepts drags; the checks below also
    /// require player 0 to be on turn.
    /// </summary>
    public bool playersHandcards;
    private bool firstLayout = true;

    

    public void SetCards(IEnumerable<CardController2> childs)
    {
        // On the first call only, cards are placed at the container rect before the first layout.
        if (firstLayout)
        {
            RectTransform containerRect = this.cardContainer.GetComponent<RectTransform>();
           
            foreach (CardController2 card in childs)
            {
                containerRect.PositionAndScaleToMatch(card.transform);
            }

         
            firstLayout = false;
        }

        cardContainer.SetCards(childs);
        cardContainer.LayoutChildren(true);
    }

    #region ICardReceiver implementation
    public bool OnBeginDrag(CardController2 card)
    {
        if (!this.playersHandcards || GameController2.Instance.GameState.currentPlayerIndex != 0)
            return false;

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
        if (!this.playersHandcards  || GameController2.Instance.GameState.currentPlayerIndex != 0)
            return;

        cardContainer.InsertChild(card.Placeholder.transform, card.transform.position);
    }

    public void OnCardDrop(CardController2 card)
    {
        int cardIndex = card.Placeholder.transform.GetSiblingIndex();
        // The index is read before the placeholder is detached from this row.
        card.Placeholder.transform.SetParent(null);
        this.playerController.InsertHandcard(card, cardIndex);
    }

    public void OnCardExit(CardController2 card)
    {
        Debug.Log("OnCardExit " + this.gameObject);
        this.cardContainer.LayoutChildren(false);
    }

    public bool CanEnter(CardController2 card)
    {
        if (!this.playersHandcards || GameController2.Instance.GameState.currentPlayerIndex != 0)
            return false;

        return true;
    }
    #endregion


}
