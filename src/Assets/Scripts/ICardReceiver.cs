/// <summary>
/// A pile that a dragged card can be dropped on.
/// </summary>
public interface ICardReceiver
{
    /// <summary>
    /// Returns a bool, unlike the notification callbacks below.
    /// </summary>
    bool OnBeginDrag(CardController2 card);

    void OnCardEnter(CardController2 card);

    void OnCardOver(CardController2 card);

    void OnCardDrop(CardController2 card);

    void OnCardExit(CardController2 card);

    bool CanEnter(CardController2 card);
}
