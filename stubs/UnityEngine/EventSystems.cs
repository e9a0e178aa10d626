// Stand-in for the Unity engine: the event system (UnityEngine.EventSystems); nothing dispatches pointer events by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
    }

    /// <summary>A view's event trigger: each entry names a component and its method without arguments, called when the pointer handler of its event is.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public MonoBehaviour target;
            public string method;
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown);

        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp);

        private void Execute(EventTriggerType id)
        {
            foreach (Entry e in triggers.FindAll(e => e.eventID == id))
            {
                e.target.GetType().GetMethod(e.method).Invoke(e.target, null);
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public int pointerId = -1;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    /// <summary>The enabled event system is current; it remembers the last selected (pressed) object.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private GameObject selected;

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        /// <summary>No pointer is ever over a UI object here: pointer events come only from explicit calls.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1)
        {
            return false;
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
