// Stand-in for the Unity engine API (UnityEngine): Camera, 2D colliders and Physics2D point queries, and
// components that only keep state (renderers, TextMesh, Animator, AudioSource). Nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    // An orthographic camera looking at its transform.position on a 1280 x 720 pixel screen.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => 1280;
        public int pixelHeight => 720;
        public float aspect => (float)pixelWidth / pixelHeight;

        // The first live, active, enabled camera in creation order.
        public static Camera main => Engine.FindMainCamera();

        private float PixelsPerUnit => pixelHeight / (2f * orthographicSize);

        /// <summary>
        /// Ignores the camera's rotation and always maps as orthographic, unlike Unity, which uses
        /// the camera's full transform and its projection setting.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth * 0.5f) / PixelsPerUnit,
                c.y + (position.y - pixelHeight * 0.5f) / PixelsPerUnit, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(pixelWidth * 0.5f + (position.x - c.x) * PixelsPerUnit,
                pixelHeight * 0.5f + (position.y - c.y) * PixelsPerUnit, position.z - c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Returns false for every point in this stub, so only a BoxCollider2D is ever found; Unity
        /// tests each collider's real shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    // A box of size x offset, both scaled by the transform's localScale, centred on position + offset.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public Vector2 offset { get; set; }

        public override bool OverlapPoint(Vector2 point)
        {
            // Uses localScale and no rotation, unlike Unity, which places the box by its full
            // world transform.
            Vector3 p = transform.position, s = transform.localScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Mathf.Abs(size.x * s.x) * 0.5f, hh = Mathf.Abs(size.y * s.y) * 0.5f;
            return point.x >= cx - hw && point.x <= cx + hw && point.y >= cy - hh && point.y <= cy + hh;
        }
    }

    public static class Physics2D
    {
        // Active, enabled colliders on the mask's layers that hold the point, in creation order.
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (GameObject go in Engine.s_Objects)
            {
                if (count >= results.Length)
                {
                    break;
                }

                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                {
                    continue;
                }

                foreach (Component c in go.m_Components)
                {
                    Collider2D collider = c as Collider2D;
                    if (collider != null && count < results.Length && !collider.m_Destroyed && collider.enabled
                        && collider.OverlapPoint(point))
                    {
                        results[count++] = collider;
                    }
                }
            }

            return count;
        }
    }

    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// A plain Renderer has zero-size bounds in this stub; in Unity they enclose what it draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Bounds(transform.position, new Vector3(size.x * s.x, size.y * s.y, 0f));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }

    // Keeps the bool parameters only; no states or animations run.
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => m_Bools[name] = value;

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        internal override void OnCloned()
        {
            m_Bools = new Dictionary<string, bool>(m_Bools);
        }
    }

    // Plays nothing.
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }
}
