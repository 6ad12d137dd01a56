// Stand-in for Unity's event system (UnityEngine.EventSystems): pointer event data, the handler interfaces, the
// dispatcher that reaches only active and enabled handlers, a raycast over the UI's graphics and a touch input
// module the host feeds with screen positions. Written from how the game and the host use them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
        public bool eligibleForClick;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, PointerEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (handler, data) => handler.OnPointerDown(data);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (handler, data) => handler.OnPointerUp(data);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (handler, data) => handler.OnPointerClick(data);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (handler, data) => handler.OnBeginDrag(data);
        public static readonly EventFunction<IDragHandler> dragHandler = (handler, data) => handler.OnDrag(data);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (handler, data) => handler.OnEndDrag(data);

        /// <summary>
        /// Delivers the event to every active and enabled handler on the object; true if there was one.
        /// </summary>
        public static bool Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = getHandlers<T>(target);
            foreach (T handler in handlers)
            {
                Engine.guard(() => functor(handler, eventData));
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Delivers the event to the first object from root upwards that handles it, and returns that object.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
            {
                Execute(handler, eventData, functor);
            }
            return handler;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform transform = root == null ? null : root.transform; transform != null; transform = transform.parent)
            {
                if (getHandlers<T>(transform.gameObject).Count > 0)
                {
                    return transform.gameObject;
                }
            }
            return null;
        }

        private static List<T> getHandlers<T>(GameObject target)
        {
            List<T> handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in target.m_components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add((T)(object)component);
                }
            }
            return handlers;
        }
    }

    /// <summary>
    /// Finds what a touch hits and turns presses, moves and releases into pointer events, as Unity's touch input
    /// module does: down, up and click on the pressed object, begin-drag, drag and end-drag on the dragged one.
    /// </summary>
    public static class EventSystem
    {
        private const float DRAG_THRESHOLD = 10;

        /// <summary>
        /// Unity's EventSystem is a component reached through EventSystem.current and fed each
        /// frame by an input module. In this stub it is a static class whose pointerDown,
        /// pointerMove and pointerUp the host calls directly, and it tracks a single pointer: a
        /// second pointerDown replaces this one without ending it. Unity's touch input module keeps
        /// separate pointer data for each finger.
        /// </summary>
        private static PointerEventData m_pointer;

        /// <summary>
        /// The graphic drawn on top at a screen position, if any. Only active, enabled raycast targets count.
        /// </summary>
        private static GameObject raycast(Vector2 screenPosition)
        {
            // In Unity, only graphics under a canvas with a GraphicRaycaster are hit, and the hits
            // are sorted by depth. Here every active, enabled raycast-target graphic with a
            // RectTransform under any root counts, and the one on top is simply the last found in
            // creation and hierarchy order.
            Vector2 point = Camera.main.ScreenToWorldPoint(screenPosition);
            List<GameObject> hits = new List<GameObject>();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                collectHits(root.transform, point, hits);
            }
            return hits.LastOrDefault();
        }

        private static void collectHits(Transform transform, Vector2 point, List<GameObject> hits)
        {
            GameObject gameObject = transform.gameObject;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Graphic graphic = gameObject.GetComponent<Graphic>();
            RectTransform rectTransform = transform as RectTransform;
            if (graphic != null && graphic.enabled && graphic.raycastTarget && rectTransform != null && rectTransform.worldRect.Contains(point))
            {
                hits.Add(gameObject);
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                collectHits(child, point, hits);
            }
        }

        public static void pointerDown(Vector2 screenPosition)
        {
            m_pointer = new PointerEventData { position = screenPosition, pressPosition = screenPosition, eligibleForClick = true };
            GameObject hit = raycast(screenPosition);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(hit, m_pointer, ExecuteEvents.pointerDownHandler);
            m_pointer.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            m_pointer.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
        }

        public static void pointerMove(Vector2 screenPosition)
        {
            if (m_pointer == null)
            {
                return;
            }
            m_pointer.position = screenPosition;
            if (m_pointer.pointerDrag == null)
            {
                return;
            }
            if (!m_pointer.dragging && Vector2.Distance(screenPosition, m_pointer.pressPosition) >= DRAG_THRESHOLD)
            {
                ExecuteEvents.Execute(m_pointer.pointerDrag, m_pointer, ExecuteEvents.beginDragHandler);
                m_pointer.dragging = true;
            }
            if (m_pointer.dragging)
            {
                if (m_pointer.pointerPress != m_pointer.pointerDrag)
                {
                    ExecuteEvents.Execute(m_pointer.pointerPress, m_pointer, ExecuteEvents.pointerUpHandler);
                    m_pointer.eligibleForClick = false;
                    m_pointer.pointerPress = null;
                }
                ExecuteEvents.Execute(m_pointer.pointerDrag, m_pointer, ExecuteEvents.dragHandler);
            }
        }

        public static void pointerUp(Vector2 screenPosition)
        {
            if (m_pointer == null)
            {
                return;
            }
            PointerEventData pointer = m_pointer;
            m_pointer = null;
            pointer.position = screenPosition;
            ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
            GameObject hit = raycast(screenPosition);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            if (pointer.pointerPress != null && pointer.pointerPress == clickHandler && pointer.eligibleForClick)
            {
                ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerClickHandler);
            }
            // After a drag that gives no click, Unity's touch module sends a drop event up the
            // hierarchy from the object under the finger. This stub has no drop handler interface
            // and sends none.
            if (pointer.pointerDrag != null && pointer.dragging)
            {
                ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.endDragHandler);
            }
        }
    }
}
