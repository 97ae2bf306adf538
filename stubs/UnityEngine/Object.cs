// Stand-in for the Unity engine API (UnityEngine): Object with Unity's "destroyed is null" comparisons,
// Instantiate (copies a whole hierarchy as Unity does for a prefab), Destroy, and the attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;
        private int m_InstanceId = ++s_NextInstanceId;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;
        internal bool m_Destroying;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value)
        {
            m_Name = value ?? string.Empty;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (ReferenceEquals(otherObject, null) && other != null)
            {
                return false;
            }

            return this == otherObject;
        }

        public override int GetHashCode() => m_InstanceId;

        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++s_NextInstanceId;
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent)
        {
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2)
        {
            m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class SerializeField : Attribute
    {
    }

    // Copies a GameObject hierarchy: every GameObject and component is MemberwiseClone'd, then every reference
    // field that points into the original hierarchy is pointed at its copy; arrays, List<T> and UnityEvents
    // held in fields are copied, not shared.
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (Object.IsNull(source))
            {
                // Unity's Instantiate also copies objects that are neither a GameObject nor a
                // component, such as a ScriptableObject or a Material. This stub throws for them
                // instead.
                throw new ArgumentException("Instantiate supports GameObjects and components only.");
            }

            var map = new Dictionary<object, object>(ReferenceComparer.Instance);
            var clones = new List<Object>();
            GameObject copy = CloneTree(source, map, clones);
            foreach (Object clone in clones)
            {
                Remap(clone, map);
            }

            copy.m_Transform.m_Parent = null;
            copy.name = source.name + "(Clone)";
            foreach (Object clone in clones)
            {
                Component component = clone as Component;
                if (component != null)
                {
                    component.OnCloned();
                    Engine.RegisterComponent(component, false);
                }
                else
                {
                    Engine.s_Objects.Add((GameObject)clone);
                }
            }

            Engine.s_Roots.Add(copy);
            Engine.RefreshHierarchy(copy);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Object> clones)
        {
            // ShallowCopy copies every field, including private and non-serialized ones, and Remap
            // then repoints or copies reference fields whatever their attributes. Unity's
            // Instantiate copies serialized fields only, so a field that Unity would leave at its
            // initializer keeps the original's value in this stub.
            GameObject copy = (GameObject)source.ShallowCopy();
            map[source] = copy;
            clones.Add(copy);
            foreach (Component component in source.m_Components)
            {
                Component c = (Component)component.ShallowCopy();
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null)
                {
                    behaviour.m_Awoken = behaviour.m_EnabledState = behaviour.m_Started = false;
                }

                map[component] = c;
                clones.Add(c);
            }

            foreach (Transform child in source.m_Transform.m_Children)
            {
                CloneTree(child.m_GameObject, map, clones);
            }

            return copy;
        }

        private static void Remap(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in FieldsOf(target.GetType()))
            {
                object value = field.GetValue(target);
                object mapped;
                if (value == null)
                {
                    continue;
                }

                if (map.TryGetValue(value, out mapped))
                {
                    field.SetValue(target, mapped);
                    continue;
                }

                Array array = value as Array;
                UnityEventBase unityEvent = value as UnityEventBase;
                Type type = value.GetType();
                if (array != null && array.Rank == 1)
                {
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        object element = copy.GetValue(i);
                        if (element != null && map.TryGetValue(element, out mapped))
                        {
                            copy.SetValue(mapped, i);
                        }
                    }

                    field.SetValue(target, copy);
                }
                else if (unityEvent != null)
                {
                    field.SetValue(target, unityEvent.CloneRemapped(o => map.TryGetValue(o, out mapped) ? mapped : o));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)value;
                    IList copy = (IList)Activator.CreateInstance(type, list.Count);
                    foreach (object element in list)
                    {
                        copy.Add(element != null && map.TryGetValue(element, out mapped) ? mapped : element);
                    }

                    field.SetValue(target, copy);
                }
            }
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (!s_Fields.TryGetValue(type, out fields))
            {
                var list = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (!f.FieldType.IsValueType && f.FieldType != typeof(string))
                        {
                            list.Add(f);
                        }
                    }
                }

                fields = list.ToArray();
                s_Fields[type] = fields;
            }

            return fields;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
