using UnityEngine;

/// <summary>
/// Lays children out in sibling order across the layout's world width: centred with no gaps when
/// they fit, evenly overlapping when they don't.
/// </summary>
public class HorizontalCardLayout2 : BaseLayout2
{
    /// <summary>
    /// Inserts a child as first element in a list.
    /// </summary>
    /// <remarks>
    /// This method is obsolete.
    /// Please call InsertChild by passing a position on the hand instead.
    /// </remarks>
    /// <param name="child">Child.</param>
    public void PrependChild(Transform child)
    {
        // PrependChild and AppendChild set the sibling index directly and always lay out again,
        // whatever the card's x position.
        child.SetParent(this.transform);
        child.SetAsFirstSibling();
        LayoutChildren(false);
    }

    /// <summary>
    /// Appends the child as last sbling.
    /// </summary>
    /// <remarks>
    /// This method is obsolete.
    /// Please call InsertChild by passing a position on the hand instead.
    /// </remarks>
    /// <param name="child">Child.</param>
    public void AppendChild(Transform child)
    {
        child.SetParent(this.transform);
        child.SetAsLastSibling();
        LayoutChildren(false);
    }

    /// <summary>
    /// Inserts the child based on the drop position of the card.
    /// </summary>
    public override void InsertChild(Transform child, Vector3 pos)
    {
        int myPos = -1;
        if (child.IsChildOf(this.transform))
        {
            myPos = child.GetSiblingIndex();
        }
        int index = 0;
        // Scans from the right. The child goes after the rightmost sibling whose x is at or left
        // of the drop point; with none, it goes first (index 0).
        for (int i = this.transform.childCount - 1; i >= 0; i--)
        {
            Transform siblingTransform = this.transform.GetChild(i);
            if (siblingTransform.position.x <= pos.x)
            {
                index = i + 1;
                break;
            }
        }
        if (myPos >= 0 && myPos < index)
        {
            index--; // the child itself is counted in index and leaves its own slot
        }
        child.SetParent(this.transform);
        child.SetSiblingIndex(index);
        // A card arriving from another parent has myPos -1, so it is always laid out; a card
        // dropped back on its own slot is not.
        if (myPos != index)
        {
            LayoutChildren(false);
        }
    }

    /// <summary>
    /// Layouts the children.
    /// </summary>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public override void LayoutChildren(bool animate)
    {
        int cardCount = this.transform.childCount;
		// An empty layout returns here, which also keeps the division by cardCount below from
		// dividing by zero.
		if (cardCount < 1) {
			return;
		}

        // the rectTransform of this layout
        RectTransform bounds = GetComponent<RectTransform>();

        // What is the max overall width of this Layout?
        Vector2 size = bounds.WorldSize();
        float layoutWidth = size.x;
        float layoutHeight = size.y;

        // Calculate the width of all Children
        float childrenWidth = 0f;
        foreach (Transform child in this.transform)
        {
            childrenWidth += ScaledWidth(child.GetComponent<SpriteRenderer>(), layoutHeight);
        }

        // What is the scaled width of one child?
        float childWidth = childrenWidth / cardCount;

        // Calculate the leftmost x position of the children
        float startX = this.transform.position.x - (layoutWidth / 2f);

        // offset of the first card when not overlapping
        float firstCardOffset = childWidth / 2f;
        float cardSeparation = 0f;
        if (layoutWidth > childrenWidth)
        {
            // use uniform distribution
            cardSeparation = childWidth;
            // With width 24 and four cards of 3, childrenWidth is 12 and the first centre is at 6
            // + 1.5 = 7.5. Centres are then 7.5, 10.5, 13.5 and 16.5, a block centred in the
            // layout.
            firstCardOffset = ((layoutWidth - childrenWidth) / 2f) + (childWidth / 2f);
        }
        else
        {
            // children overlap
            cardSeparation = (cardCount == 1) ? 0 : (layoutWidth - childWidth) / (cardCount - 1);
        }

        // Each later sibling lies one unit lower in z than the one before, so overlapping cards
        // keep a fixed stacking order.
        int zIndex = 1;
        float curX = startX + firstCardOffset;
        foreach (Transform child in this.transform)
        {

            Vector3 destination = new Vector3(curX, this.transform.position.y, this.transform.position.z - zIndex++);
            curX += cardSeparation;
            TranslateTransform(child, destination, childWidth, layoutHeight, animate);
        }
    }
}
