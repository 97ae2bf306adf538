/*
 * Makes a card view draggable and passes drop-target events to receivers. While dragging, the card
 * follows the pointer, and after every move it checks the point under its centre for colliders on
 * the hit mask. The lowest-z collider whose ICardReceiver accepts the card becomes the current
 * receiver and gets enter, over or exit calls as that changes. Receivers show a semi-transparent
 * copy of the card through Placeholder, which is destroyed again when no receiver is found or when
 * the drag ends. On release the card is dropped on the current receiver, or the game UI is
 * resynchronised when there is none.
 */
using System;
using System.Collections.Generic;
using Phase10;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardController2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public LayerMask maskToHit;
    public GameObject backSide;
    public GameObject foreSide;
    public TextMesh centerText;
    public TextMesh leftEdgeText;
    public TextMesh rightEdgeText;
    public SpriteRenderer colorFill;
    public Collider2D currentReceiver;

    /// <summary>
    /// While true, all three drag handlers return at once, so the card neither moves nor notifies
    /// receivers.
    /// </summary>
    public bool dragDisabled = true;

    /// <summary>
    /// Holds at most two overlap hits, so further colliders at the same point are not seen; Start
    /// reallocates it with the same size.
    /// </summary>
    public Collider2D[] overlapColliders = new Collider2D[2];

    public Phase10.Card card;
    public CardController2 placeholder;

    /// <summary>
    /// Created on first access by cloning this card's whole GameObject and fading it to 70% alpha;
    /// later reads return the same copy until HandleMove or OnEndDrag destroys it.
    /// </summary>
    public CardController2 Placeholder
    {
        get
        {
            if (placeholder == null)
            {
                placeholder = Instantiate(gameObject).GetComponent<CardController2>();
                placeholder.SetAlpha(0.7f);
            }

            return placeholder;
        }
    }

    /// <summary>
    /// Setting a card refreshes the visuals: the fill colour is looked up by the card's color in
    /// the game controller's palette, and all three labels show its string value.
    /// </summary>
    public Card Card
    {
        get { return this.card; }
        set
        {
            this.card = value;
            colorFill.color = GameController2.Instance.Colors[card.color];
            centerText.text = card.StringValue;
            leftEdgeText.text = card.StringValue;
            rightEdgeText.text = card.StringValue;
        }
    }

    public List<Card> pile;

    public bool ShowBackside
    {
        set
        {
            backSide.gameObject.SetActive(value);
            foreSide.gameObject.SetActive(!value);
        }
    }

    public bool Pulsate
    {
        set { GetComponent<Animator>().SetBool("pulsate", value); }
    }

    private void Start()
    {
        overlapColliders = new Collider2D[2];
    }

    public void SetAlpha(float alpha)
    {
        foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>())
        {
            child.color = child.color.SetAlpha(alpha);
        }

        foreach (TextMesh child in GetComponentsInChildren<TextMesh>())
        {
            child.color = child.color.SetAlpha(alpha);
        }
    }

    /// <summary>
    /// Recomputes which receiver the card is over from its current position; it runs at drag begin,
    /// on every drag step and at drag end.
    /// </summary>
    private void HandleMove()
    {
        Array.Clear(overlapColliders, 0, overlapColliders.Length);
        int count = Physics2D.OverlapPointNonAlloc(transform.position, overlapColliders, maskToHit.value);

        // Sorting by ascending z, with empty slots last, makes the loop below try the lowest-z hit
        // first.
        Array.Sort(overlapColliders, Comparers.Z_POS_COMPARER_ASCENDING);

        for (int i = 0; i < count; i++)
        {
            Collider2D cur = overlapColliders[i];

            if (cur == null)
            {
                continue;
            }

            ICardReceiver receiver = cur.GetComponent<ICardReceiver>();

            if (receiver == null)
            {
                continue;
            }

            if (!receiver.CanEnter(this))
            {
                continue;
            }

            // The first accepting collider decides the outcome: a new receiver gets OnCardEnter,
            // the same one gets OnCardOver, and a different one first ends the old receiver with
            // OnCardExit; the loop then returns, so later hits are ignored.
            if (currentReceiver == null)
            {
                currentReceiver = cur;
                currentReceiver.GetComponent<ICardReceiver>().OnCardEnter(this);
            }
            else if (currentReceiver.Equals(cur))
            {
                currentReceiver.GetComponent<ICardReceiver>().OnCardOver(this);
            }
            else
            {
                currentReceiver.GetComponent<ICardReceiver>().OnCardExit(this);
                currentReceiver = cur;
                currentReceiver.GetComponent<ICardReceiver>().OnCardEnter(this);
            }

            return;
        }

        // Reached only when no collider accepts the card: the old receiver is told the card left,
        // and the placeholder is discarded.
        if (currentReceiver != null)
        {
            currentReceiver.GetComponent<ICardReceiver>().OnCardExit(this);
        }

        currentReceiver = null;

        if (placeholder != null)
        {
            Destroy(placeholder.gameObject);
            placeholder = null;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (dragDisabled)
        {
            return;
        }

        HandleMove();

        // Moves the card under the dragged-card container and takes that container's z while
        // keeping its x and y.
        transform.SetParent(GameController2.Instance.draggedCardContainer);
        transform.position = transform.position.SetZ(transform.parent.position.z);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragDisabled)
        {
            return;
        }

        // Converts the pointer delta from screen pixels to world units; e.g. a 50 px move at 100
        // px per unit shifts the card by 0.5 units.
        Vector2 pos = eventData.delta / Camera.main.PixelPerWorldUnit();
        transform.Translate(new Vector3(pos.x, pos.y, 0), Space.World);
        HandleMove();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (dragDisabled)
        {
            return;
        }

        // One last check makes the receiver match the release position before the drop is
        // delivered.
        HandleMove();

        if (currentReceiver != null)
        {
            currentReceiver.GetComponent<ICardReceiver>().OnCardDrop(this);
            GetComponent<AudioSource>().Play();
        }
        else
        {
            GameController2.Instance.SynchronizeUI();
        }

        // The placeholder is removed whether or not the drop landed on a receiver.
        Destroy(Placeholder.gameObject);
    }
}
