// Stand-in for the Unity engine: UI components, events and the event system, with the input
// module's part (select, submit, click, drag) that the host calls. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>A new value fires onValueChanged with it.</summary>
        public float value
        {
            get { return current; }
            // There is no clamping or whole-number rounding, so any float is stored, while Unity
            // keeps value between minValue and maxValue, which are 0 and 1 by default.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        void OnEnable() { current = this; }

        /// <summary>The newly selected object's EventTriggers get OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selection)
        {
            // The previously selected object gets no deselect call here, while Unity sends it
            // OnDeselect before the new selection gets OnSelect.
            if (selection == selected) return;
            selected = selection;
            if (selection) Each(selection, t => t.OnSelect(new BaseEventData(this)));
        }

        /// <summary>Submits the selected object, as the Submit key does.</summary>
        public void Submit()
        {
            GameObject target = selected;
            if (!target) return;
            Each(target, t => t.OnSubmit(new BaseEventData(this)));
            Press(target);
        }

        /// <summary>Clicks an object, as the pointer does.</summary>
        public void Click(GameObject target)
        {
            Each(target, t => t.OnPointerClick(new PointerEventData(this)));
            Press(target);
        }

        /// <summary>Starts dragging an object, as the pointer does on a slider.</summary>
        public void Drag(GameObject target)
        {
            Each(target, t => t.OnBeginDrag(new PointerEventData(this)));
        }

        static void Each(GameObject target, System.Action<EventTrigger> call)
        {
            // Only EventTrigger components get these calls, while Unity also delivers them to any
            // component that implements the matching handler interface.
            foreach (Component c in target.components.ToArray())
            {
                if (c is EventTrigger t && t.enabled && t.awoken) Engine.Guard(() => call(t));
            }
        }

        static void Press(GameObject target)
        {
            UI.Button b = target.GetComponent<UI.Button>();
            if (b != null && b.interactable && b.enabled) Engine.Guard(() => b.onClick.Invoke());
        }
    }
}
