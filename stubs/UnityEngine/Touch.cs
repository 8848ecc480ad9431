// Stand-in for the phone's touch screen and keys (Unity's input module and EventSystem): the host
// calls Tap, Press, Release, Drag, Click and Key; each is delivered in the input phase of the frame
// it steps, to the components on the touched object that implement the handler interfaces (the
// nearest object up the hierarchy that has one, as Unity's event system does).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<Action> touches = new List<Action>();
        /// <summary>Frames a drag takes to move from its object to its point (the drop comes a frame later).</summary>
        public const int DragFrames = 10;

        static partial void ResetInput()
        {
            touches.Clear(); Input.keysDown.Clear(); Input.mousePosition = Vector3.zero;
        }

        static partial void InputPhase()
        {
            var now = touches.ToList();
            touches.Clear();
            foreach (var touch in now)
            {
                try { touch(); }
                catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " in the event system\n" + e.StackTrace); }
            }
        }

        static partial void EndOfFrameInput() => Input.keysDown.Clear();

        /// <summary>Runs one frame with the given touch in its input phase.</summary>
        static void Frame(Action touch)
        {
            touches.Add(touch);
            Step();
        }

        static GameObject Of(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        static PointerEventData Pointer(GameObject g)
        {
            Vector2 at = g.transform.position;
            Input.mousePosition = at;
            return new PointerEventData { position = at, pressPosition = at };
        }

        /// <summary>Sends an event to the handlers on the nearest active object, from g up, that has an enabled one.</summary>
        static void Deliver<T>(GameObject g, Action<T> call) where T : class
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
                if (!t.gameObject || !t.gameObject.activeInHierarchy || handlers.Count == 0) continue;
                foreach (var h in handlers) call(h as T);
                return;
            }
        }

        /// <summary>A tap: pointer down, pointer up, then the button's onClick when it is interactable.</summary>
        public static void Tap(Object target) => Frame(() =>
        {
            var g = Of(target);
            var data = Pointer(g);
            Deliver<IPointerDownHandler>(g, h => h.OnPointerDown(data));
            Deliver<IPointerUpHandler>(g, h => h.OnPointerUp(data));
            Deliver<Button>(g, b => { if (b.interactable) b.onClick.Invoke(); });
        });

        /// <summary>A finger put down on the object and held (pointer down only).</summary>
        public static void Press(Object target) => Frame(() =>
        {
            var g = Of(target);
            var data = Pointer(g);
            Deliver<IPointerDownHandler>(g, h => h.OnPointerDown(data));
        });

        /// <summary>The held finger lifted from the object (pointer up only).</summary>
        public static void Release(Object target) => Frame(() =>
        {
            var g = Of(target);
            var data = Pointer(g);
            Deliver<IPointerUpHandler>(g, h => h.OnPointerUp(data));
        });

        /// <summary>Drags the object from where it is to a screen point over DragFrames frames (Input.mousePosition
        /// follows), then drops it on the target (IDropHandler) and ends the drag.</summary>
        public static void Drag(Object target, Vector2 to, Object onto = null)
        {
            var g = Of(target);
            Vector2 from = g.transform.position;
            var data = new PointerEventData { position = from, pressPosition = from };
            for (int i = 1; i <= DragFrames; i++)
            {
                int frame = i;
                Frame(() =>
                {
                    data.position = from + (to - from) * ((float)frame / DragFrames);
                    Input.mousePosition = data.position;
                    if (frame == 1) Deliver<IBeginDragHandler>(g, h => h.OnBeginDrag(data));
                    Deliver<IDragHandler>(g, h => h.OnDrag(data));
                });
            }
            Frame(() =>
            {
                if (onto != null) Deliver<IDropHandler>(Of(onto), h => h.OnDrop(data));
                Deliver<IEndDragHandler>(g, h => h.OnEndDrag(data));
            });
        }

        /// <summary>A click on the screen point: OnMouseUp on the object whose collider is under it.</summary>
        public static void Click(Vector2 point) => Frame(() =>
        {
            Input.mousePosition = point;
            var cam = Camera.main;
            if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(point), out RaycastHit hit)) return;
            foreach (var b in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Message(b, "OnMouseUp");
        });

        /// <summary>A key pressed: Input.GetKeyDown(key) is true for one frame.</summary>
        public static void Key(KeyCode key) => Frame(() => Input.keysDown.Add(key));
    }
}
