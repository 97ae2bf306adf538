/*
 * Piles every child at the layout's own position and scales it to the layout's world height.
 * InsertChild adds the new child last and relays the pile at once without animation.
 */
using UnityEngine;

/// <summary>
/// Stacks all children on the position of the layout, later siblings on top.
/// </summary>
public class StapleLayout : BaseLayout2
{
    public override void InsertChild(Transform child, Vector3 pos)
    {
        child.SetParent(this.transform);
        child.SetAsLastSibling();
        LayoutChildren(false);
    }

    public override void LayoutChildren(bool animate)
    {
        float layoutHeight = GetComponent<RectTransform>().WorldSize().y;

        int zIndex = 1;
        foreach (Transform child in this.transform)
        {
            // The z value steps down by one for each child: with three children the offsets are
            // -1, -2 and -3, so later children have the lowest z.
            Vector3 destination = this.transform.position.SetZ(this.transform.position.z - zIndex++);
            float childWidth = ScaledWidth(child.GetComponent<SpriteRenderer>(), layoutHeight);
            TranslateTransform(child, destination, childWidth, layoutHeight, animate);
        }
    }
}
