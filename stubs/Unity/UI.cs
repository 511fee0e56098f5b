// A stand-in for the Unity engine: the UI pieces (uGUI, event system, UnityEvent, TextMeshPro).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition;
        public Vector2 sizeDelta = new(100, 100);
        /// <summary>
        /// Centred on the origin and built from sizeDelta alone; Unity's rect also follows the
        /// pivot and grows with stretched anchors, so it matches only for a centre pivot and equal
        /// anchors.
        /// </summary>
        public Rect rect => new(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call a scene file stores: a target object, a method name and its arguments.</summary>
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;

        internal void Invoke(object eventArgument)
        {
            if (!target) return;
            var args = arguments.Length > 0 ? arguments : Array.Empty<object>();
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            method.Invoke(target, args);
        }
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new();

        /// <summary>What a scene file holds for this event; Instantiate re-points the target to the copy.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = args });

        protected void InvokePersistent(object argument)
        {
            foreach (var call in persistentCalls.ToList()) call.Invoke(argument);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        internal List<UnityAction> listeners = new();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        internal List<UnityAction<T0>> listeners = new();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Engine.Live().Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public enum EventTriggerType { PointerDown = 2, PointerClick = 4, Drag = 5, Drop = 6 }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new();
        }

        public List<Entry> triggers = new();

        private void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.Where(e => e.eventID == id).ToList()) entry.callback.Invoke(data);
        }

        /// <summary>
        /// Only these three handlers exist, so PointerClick entries, the default eventID, never
        /// fire in this stub; Unity's EventTrigger also handles clicks, enters, exits and more.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public float alphaHitTestMinimumThreshold;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing here invokes onClick on a click; Unity's Button does so when interactable.
        /// </summary>
        public ButtonClickedEvent onClick = new();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn raises nothing, unlike Unity, whose setter invokes onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childControlWidth = true;
        public bool reverseArrangement;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>
        /// Answers with the host's pointer target (Engine.PointerOver), whatever the event's position,
        /// when that target lies under this raycaster.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var over = Engine.PointerOver;
            if (!over || !over.activeInHierarchy) return;
            for (var t = over.transform; t; t = t.parent)
                if (t == transform)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = over });
                    return;
                }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.TextCore
{
    /// <summary>Only here so that the namespace exists.</summary>
    public struct FaceInfo { }
}
