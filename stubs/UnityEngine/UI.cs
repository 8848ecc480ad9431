// Stand-in for Unity's UI and event system: Text, Image, Button, InputField, CanvasGroup, UnityEvent,
// the pointer/drag/drop handler interfaces, EventTrigger and Input. The touch screen that sends the
// events is Engine's (Touch.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these four keys exist, each with Unity's numeric value.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// A writable field that Engine's touches set, whereas Unity's mousePosition is read-only
        /// and comes from the device.
        /// </summary>
        public static Vector3 mousePosition;
        /// <summary>True during the frame the key went down (Engine.Key).</summary>
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    /// <summary>A tap (Engine.Tap) invokes onClick while the button is interactable, active and enabled.</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour { public string text = ""; }
    /// <summary>
    /// Engine's touch delivery never reads blocksRaycasts, unlike Unity, where a group with it
    /// false lets touches pass through to objects beneath.
    /// </summary>
    public class CanvasGroup : Component { public bool blocksRaycasts = true; }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, pressPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    /// <summary>A scene's pointer-down / pointer-up bindings: each entry's callback runs on its event.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(data);
        }
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }
}
