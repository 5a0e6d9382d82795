// Stand-in for UnityEngine.UI (Text, Image, Button, InputField) and UnityEngine.EventSystems.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(0, 0, 0, 1);
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class Button : Behaviour, IPointerEnterHandler
    {
        public bool interactable = true;

        /// <summary>What the scene wires to a click (Unity's onClick event).</summary>
        public Action onClick;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        /// <summary>The scene's gamepad wiring: a pointer that enters the selected button presses it.</summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Unity's Button only highlights on pointer enter and fires onClick on a click or
            // submit; here entering runs the click at once.
            if (interactable && onClick != null)
            {
                onClick();
            }
        }
    }

    public class InputField : Behaviour
    {
        [SerializeField] private string _text = string.Empty;

        /// <summary>What the scene wires to a change of the text (Unity's onValueChanged event).</summary>
        public Action onValueChanged;

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (onValueChanged != null)
                {
                    onValueChanged();
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void Awake()
        {
            current = this;
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return (handler, eventData) => handler.OnPointerEnter((PointerEventData)eventData); }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Every component of type T receives the event, with none of the enabled or active
            // check that Unity's ExecuteEvents makes.
            T[] handlers = target.components.OfType<T>().ToArray();
            foreach (T handler in handlers)
            {
                functor(handler, eventData);
            }
            return handlers.Length > 0;
        }
    }
}
