using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseLayout2 : MonoBehaviour
{
    private const float AnimationSeconds = 0.25f;

    /// <summary>
    /// Makes the cards children of this layout, in the given order.
    /// </summary>
    public void SetCards(IEnumerable<CardController2> cards)
    {
        foreach (CardController2 card in cards)
        {
            card.transform.SetParent(this.transform);
            card.transform.SetAsLastSibling();
        }
    }

    public abstract void LayoutChildren(bool animate);

    public abstract void InsertChild(Transform child, Vector3 pos);

    /// <summary>
    /// The width of the sprite when it is scaled to the given height.
    /// </summary>
    public float ScaledWidth(SpriteRenderer sprite, float height)
    {
        Vector3 size = sprite.bounds.size;
        return size.x / size.y * height;
    }

    /// <summary>
    /// Scales the child to the given height and moves it to the destination, at once or animated.
    /// </summary>
    public void TranslateTransform(Transform child, Vector3 destination, float width, float height, bool animate)
    {
        float childHeight = child.GetComponent<SpriteRenderer>().bounds.size.y;
        Vector3 scale = child.localScale * (height / childHeight);

        if (!animate || !this.gameObject.activeInHierarchy)
        {
            child.position = destination;
            child.localScale = scale;
            return;
        }

        StartCoroutine(MoveChild(child, destination, scale));
    }

    private IEnumerator MoveChild(Transform child, Vector3 destination, Vector3 scale)
    {
        Vector3 startPosition = child.position;
        Vector3 startScale = child.localScale;

        for (float progress = 0f; progress < 1f;)
        {
            // the child left this layout meanwhile
            if (child == null || child.parent != this.transform)
            {
                yield break;
            }

            progress = Mathf.Min(1f, progress + Time.deltaTime / AnimationSeconds);
            child.position = Vector3.Lerp(startPosition, destination, progress);
            child.localScale = Vector3.Lerp(startScale, scale, progress);
            yield return null;
        }
    }
}
