/*
 * Supplies one shared comparer that orders components by the world z of their transforms in
 * ascending order. Null entries, including destroyed Unity objects, sort after all live ones, so a
 * partly filled array keeps its live items at the front.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Comparers
{
    private class ComponentComparer : IComparer<Component>
    {
        public int Compare(Component x, Component y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return 1;
            }

            if (y == null)
            {
                return -1;
            }

            return x.transform.position.z.CompareTo(y.transform.position.z);
        }
    };

    public static IComparer<Component> Z_POS_COMPARER_ASCENDING = new ComponentComparer();
}
