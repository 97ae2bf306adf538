// Stand-in for the Unity engine API (UnityEngine): Transform and RectTransform.
// Simplified: position and localScale are world values only (no local coordinates, no rotation), and moving
// or scaling a parent does not move or scale its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_Position;
        internal Vector3 m_Scale = Vector3.one;

        public Vector3 position
        {
            get => m_Position;
            set => m_Position = value;
        }

        // The object's world scale (the stand-in keeps no separate local scale).
        public Vector3 localScale
        {
            get => m_Scale;
            set => m_Scale = value;
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }

                return t;
            }
        }

        public int childCount => m_Children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        // Both overloads keep the world position (the stand-in has no local coordinates).
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (m_Destroyed || m_Destroying)
            {
                return;
            }

            if (IsNull(p))
            {
                p = null;
            }

            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }

            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name + ".");
                return;
            }

            if (m_Parent != null)
            {
                Engine.RemoveRef(m_Parent.m_Children, this);
            }
            else
            {
                Engine.RemoveRef(Engine.s_Roots, m_GameObject);
            }

            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            else
            {
                Engine.s_Roots.Add(m_GameObject);
            }

            Engine.RefreshHierarchy(m_GameObject);
        }

        public int GetSiblingIndex()
        {
            return m_Parent != null ? Engine.IndexOfRef(m_Parent.m_Children, this) : Engine.IndexOfRef(Engine.s_Roots, m_GameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                Move(m_Parent.m_Children, this, index);
            }
            else if (Engine.IndexOfRef(Engine.s_Roots, m_GameObject) >= 0)
            {
                Move(Engine.s_Roots, m_GameObject, index);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }

            return false;
        }

        // Without rotation, Space.Self and Space.World move alike: position += translation.
        public void Translate(Vector3 translation, Space relativeTo)
        {
            m_Position += translation;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        // Enumerates the children as they were when the enumeration started.
        public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();

        private static void Move<T>(List<T> list, T item, int index)
        {
            Engine.RemoveRef(list, item);
            list.Insert(Mathf.Clamp(index, 0, list.Count), item);
        }
    }

    public class RectTransform : Transform
    {
        // The size at scale 1; the pivot is always the centre, at position.
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Fills bottom-left, top-left, top-right, bottom-right in world space, as Unity does.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }

            Vector3 p = m_Position;
            float halfWidth = sizeDelta.x * m_Scale.x * 0.5f;
            float halfHeight = sizeDelta.y * m_Scale.y * 0.5f;
            fourCornersArray[0] = new Vector3(p.x - halfWidth, p.y - halfHeight, p.z);
            fourCornersArray[1] = new Vector3(p.x - halfWidth, p.y + halfHeight, p.z);
            fourCornersArray[2] = new Vector3(p.x + halfWidth, p.y + halfHeight, p.z);
            fourCornersArray[3] = new Vector3(p.x + halfWidth, p.y - halfHeight, p.z);
        }
    }
}
