/*
 * Fires whenever any of the listed dispatcher events is sent, passing that event's parameter on to
 * the receivers. It subscribes to each event name in Awake and unsubscribes in OnDestroy.
 */
using System.Collections.Generic;

using UnityEngine;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TriggerSystem.Triggers
{
    public class EventTrigger : TriggerObject
    {
        protected const string TRIGGER_TYPE = "EventTrigger";

        public override string TriggerType
        {
            get
            {
                return TRIGGER_TYPE;
            }
        }

        /// <summary>
        /// Read in Awake and again in OnDestroy. Names added in between are not subscribed, and any
        /// that are removed are never unsubscribed.
        /// </summary>
        [HideInInspector]
        public List<EventString> eventsToListenFor;

        public void Awake()
        {
            EventDispatcher dispatcher =  EventDispatcher.Instance;

            foreach (EventString eventString in eventsToListenFor)
            {
                dispatcher.AddListener(eventString.type, OnEventTrigger);
            }
        }

		public void OnDestroy()
		{
            EventDispatcher dispatcher = EventDispatcher.Instance;

			foreach (EventString eventString in eventsToListenFor)
			{
				dispatcher.RemoveListener(eventString.type, OnEventTrigger);
			}
		}

        /// <summary>
        /// Virtual, so subclasses can filter or transform an event before it fires the trigger.
        /// </summary>
        protected virtual void OnEventTrigger(object parameters)
        {
            OnTrigger(parameters);
        }
    }
}
