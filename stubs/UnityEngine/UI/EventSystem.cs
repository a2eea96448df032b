// Stand-in for Unity's EventSystem, pointer event data and handler interfaces (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        internal EventSystem eventSystem;

        internal BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> live = new List<EventSystem>();

        static EventSystem()
        {
            Engine.OnReset += () => live.Clear();
        }

        public static EventSystem current
        {
            get { return live.Count > 0 ? live[0] : null; }
        }

        internal GameObject currentSelectedGameObject;

        /// <summary>
        /// This only stores the object, while Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable()
        {
            live.Add(this);
        }

        void OnDisable()
        {
            live.Remove(this);
        }
    }
}
