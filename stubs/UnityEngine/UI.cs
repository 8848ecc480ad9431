// Stand-in for Unity's UI and event system: Text, Image, Button, InputField, CanvasGroup, UnityEvent,
// pointer/drag/drop handler interfaces and Input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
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

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour { public string text = ""; }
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
}
