// Stand-in for the Unity engine API (UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI): events,
// pointer handler interfaces and UI components that keep state only (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // A copy for Instantiate: same listeners, those bound to an object of the copied hierarchy rebound to its copy.
        internal abstract UnityEventBase CloneRemapped(Func<object, object> remap);

        internal static List<D> RemapListeners<D>(List<D> listeners, Func<object, object> remap) where D : Delegate
        {
            var result = new List<D>();
            foreach (D listener in listeners)
            {
                object target = listener.Target;
                object mapped = target != null ? remap(target) : null;
                result.Add(ReferenceEquals(mapped, target)
                    ? listener
                    : (D)Delegate.CreateDelegate(typeof(D), mapped, listener.Method));
            }

            return result;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in m_Listeners.ToArray())
            {
                listener?.Invoke();
            }
        }

        internal override UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.m_Listeners = RemapListeners(m_Listeners, remap);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);

        public void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_Listeners.ToArray())
            {
                listener?.Invoke(arg0);
            }
        }

        internal override UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)MemberwiseClone();
            copy.m_Listeners = RemapListeners(m_Listeners, remap);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    // Screen position of the pointer and its movement since the last event, in pixels.
    public class PointerEventData
    {
        /// <summary>
        /// Unity's PointerEventData constructor takes an EventSystem, but this stub is built
        /// without arguments and holds only these two values.
        /// </summary>
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
    }

    /// <summary>
    /// This stub's Button handles no pointer or submit event, so onClick runs only when invoked
    /// directly. Unity's Button invokes onClick from OnPointerClick and OnSubmit.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        // Raises onValueChanged when the value changes.
        public bool isOn
        {
            get => m_IsOn;
            set => Set(value);
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }

            m_IsOn = value;
            onValueChanged.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        // Clamped to [minValue, maxValue] and rounded when wholeNumbers; onValueChanged is raised on a change.
        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }

            if (v == m_Value)
            {
                return;
            }

            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
