// Stand-in for the Unity engine: the UI types (UnityEngine.UI), UnityEvent (UnityEngine.Events) and
// the drag events (UnityEngine.EventSystems). Nothing is drawn; each holds what is set on it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        internal override void OnCloned()
        {
            onClick = new ButtonClickedEvent();
        }
    }

    public class Slider : MonoBehaviour
    {
        private float _value;

        /// <summary>
        /// Changing minValue or maxValue does not clamp the current value again, unlike Unity's
        /// Slider, which does; setting value raises no onValueChanged event here either.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;

        // Kept between minValue and maxValue, as the engine does.
        public float value
        {
            get { return _value; }
            set { _value = value < minValue ? minValue : value > maxValue ? maxValue : value; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
    }
}
