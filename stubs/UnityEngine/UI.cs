// Stand-in for Unity's UI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the pointer event types
// (UnityEngine.EventSystems): plain components holding their state, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            CanvasGroup s = (CanvasGroup)src;
            alpha = s.alpha; interactable = s.interactable; blocksRaycasts = s.blocksRaycasts;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Graphic s = (Graphic)src;
            color = s.color; raycastTarget = s.raycastTarget;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Text s = (Text)src;
            text = s.text; fontSize = s.fontSize;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field with no clamping, unlike Unity's Image, which clamps fillAmount to the
        /// range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Image s = (Image)src;
            sprite = (Sprite)map(s.sprite); fillAmount = s.fillAmount;
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            interactable = ((Selectable)src).interactable;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field that neither reads nor moves content. In Unity the position is derived
        /// from the content and viewport bounds, and setting it scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition = 1f;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            ScrollRect s = (ScrollRect)src;
            content = (RectTransform)map(s.content);
            verticalNormalizedPosition = s.verticalNormalizedPosition;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current { get { return currentSystem; } set { currentSystem = value; } }
        /// <summary>
        /// Here the most recently enabled system becomes current, and nothing in this class clears
        /// it on disable. Unity keeps the first enabled one as current and drops a system when it
        /// is disabled.
        /// </summary>
        internal override void EngineEnable() { currentSystem = this; }
    }

    public class BaseEventData
    {
        protected readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position, delta, pressPosition;
        public int pointerId;
        public InputButton button;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
