// Stand-in for the Unity engine API (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour.
// The life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) is driven by Engine in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
            Engine.s_Roots.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept in this stub; Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive in this stub; Unity throws
                // MissingReferenceException when a destroyed object is used.
                if (m_Destroyed)
                {
                    return false;
                }

                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_Active)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Calling this on a destroyed object does nothing in this stub, where Unity throws
            // MissingReferenceException.
            if (m_Destroyed || m_Active == value)
            {
                return;
            }

            m_Active = value;
            Engine.RefreshHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed)
            {
                throw new InvalidOperationException("The GameObject " + name + " has been destroyed.");
            }

            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent needs a non-abstract Component type: " + componentType);
            }

            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    SwapToRectTransform();
                }

                return m_Transform;
            }

            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (type != null && GetComponent(type) == null)
                    {
                        AddComponent(type);
                    }
                }
            }

            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.RegisterComponent(component, true);
            return component;
        }

        private void SwapToRectTransform()
        {
            Transform old = m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = this;
            rect.m_Position = old.m_Position;
            rect.m_Scale = old.m_Scale;
            rect.m_Parent = old.m_Parent;
            rect.m_Children = old.m_Children;
            foreach (Transform child in rect.m_Children)
            {
                child.m_Parent = rect;
            }

            if (rect.m_Parent != null)
            {
                rect.m_Parent.m_Children[Engine.IndexOfRef(rect.m_Parent.m_Children, old)] = rect;
            }

            m_Components[Engine.IndexOfRef(m_Components, old)] = rect;
            m_Transform = rect;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }

            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }

            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(this, true, result, false, false);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result, true, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result, false, true);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result, bool firstOnly, bool children)
        {
            if (children && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }

            foreach (Component c in go.m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    result.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }

            if (!children)
            {
                return;
            }

            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, includeInactive, result, firstOnly, true);
                if (firstOnly && result.Count > 0)
                {
                    return;
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : string.Empty;

        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        // Called on the copy made by Instantiate, after its references were remapped: copy internal state here.
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.Refresh(this);
                }
            }
        }

        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineOnEnable()
        {
        }

        internal virtual void EngineOnDisable()
        {
        }

        internal virtual void EngineOnDestroy()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void EngineAwake() => Engine.Call(this, "Awake");
        internal override void EngineOnEnable() => Engine.Call(this, "OnEnable");
        internal override void EngineOnDisable() => Engine.Call(this, "OnDisable");
        internal override void EngineOnDestroy() => Engine.Call(this, "OnDestroy");

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }
}
