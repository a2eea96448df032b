/*
 * Leaf that waits for AI events instead of polling. While its object is enabled, it listens on the
 * AI's event manager for the events chosen in eventOptions, and any matching event ends the node
 * with the Return code.
 */
using UnityEngine;
using AI.BehaviorTree;
using Events.Char.AI;
using Events.Char;
using Events.AI;

namespace AI
{
    public class OnAI_Event : AIControllerLeaf
    {
        public EventOptions[] eventOptions;
        public BH_ReturnCode Return;

        /// <summary>
        /// Awake runs before OnEnable, so ai is already set when the listeners are added.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            AddEventListener();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RemoveListener();
        }
        protected override void Start()
        {
            base.Start();
        }

        void AddEventListener()
        {
            foreach (var item in eventOptions)
            {
                switch (item.eve)
                {
                    case Event.OnEnemySighted:
                        ai._eventMgr.AddListener<VisualChangedEvent>(OnVisualChanged);
                        break;

                    case Event.OnHit:
                        ai._eventMgr.AddListener<HealthChangedEvent>(OnHealthChanged);
                        break;

                    case Event.OnNewOrderRecieved:
                        ai._eventMgr.AddListener<NewOrderRecievedEvent>(OnNewOrderRevieved);
                        break;

                }
            }
        }

        void RemoveListener()
        {
            // Removes all three handlers, whichever ones eventOptions added.
            ai._eventMgr.RemoveListener<VisualChangedEvent>(OnVisualChanged);
            ai._eventMgr.RemoveListener<HealthChangedEvent>(OnHealthChanged);
            ai._eventMgr.RemoveListener<NewOrderRecievedEvent>(OnNewOrderRevieved);
        }

        protected virtual void OnVisualChanged(VisualChangedEvent e)
        {
            // Only a sighting ends the node; a visual change without one is ignored.
            if(e.sighted)
            {
                PerformLeaveNode(Return);
            }
        }

        protected virtual void OnHealthChanged(HealthChangedEvent e)
        {
            // Any health change ends the node, with no check on the event's contents.
            PerformLeaveNode(Return);
            Debug.Log("HealthChangedEvent");
        }
        protected virtual void OnNewOrderRevieved(NewOrderRecievedEvent e)
        {
            PerformLeaveNode(Return);
        }
        public override void SetBehavior(bool set)
        {
            
            base.SetBehavior(set);
        }

        /// <summary>
        /// Serializable so the option list can be edited as an array in the Inspector.
        /// </summary>
        [System.Serializable]
        public class EventOptions
        {
            public Event eve;
        }

        /// <summary>
        /// Explicit values keep serialized choices tied to the same events if the entries are
        /// reordered.
        /// </summary>
        public enum Event
        {
            OnEnemySighted = 0,
            OnHit = 1,
            OnNewOrderRecieved = 2,
        }

    }
}
