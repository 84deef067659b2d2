#pragma warning disable 1591

namespace Assets.Scripts.Core.Events
{
    using Evdalor.DUCK.Singleton;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Named events that carry an object payload. Listener removal is deferred until the next
    /// SendEvent.
    /// </summary>
    public class EventDispatcher : GenericSingleton<EventDispatcher>
    {
        private readonly Dictionary<string, List<Action<object>>> events = new Dictionary<string, List<Action<object>>>();
        private readonly Dictionary<string, List<Action<object>>> toRemoveEvents = new Dictionary<string, List<Action<object>>>();

        private EventDispatcher()
        {
        }

        //Sends an event to all registered listeners
        public bool SendEvent(string eventName, object parameters = null)
        {
            // Pending removals are applied first. A listener removed during a send is still called
            // for the rest of that send.
            RemoveFlaggedEvents();
            List<Action<object>> eventActions;

            if (events.TryGetValue(eventName, out eventActions))
            {
                foreach (Action<object> eventAction in eventActions.ToArray())
                {
                    eventAction(parameters);
                }
            }

            // True only if the event has at least one listener. An event that exists with an empty
            // list returns false.
            return eventActions != null && eventActions.Count > 0;
        }

        //Subscribes a new function to a specified event.
        public void AddListener(string eventName, Action<object> eventFunc)
        {
            //Check if the event doesn't already exist and add it if not
            if (!EventExists(eventName))
            {
                // The event key stays after all of its listeners are removed, so EventExists
                // reports registration, not listeners.
                events[eventName] = new List<Action<object>>();
            }

            // Adding the same delegate twice registers it once. Delegates compare equal by target
            // and method. Adding a listener again cancels its pending removal.
            List<Action<object>> removeFuncList;
            if (toRemoveEvents.TryGetValue(eventName, out removeFuncList))
            {
                removeFuncList.Remove(eventFunc);
            }

            if (!events[eventName].Contains(eventFunc))
            {
                events[eventName].Add(eventFunc);
            }
        }

        //Determines if there are any listeners registered to the event
        public bool EventExists(string eventName)
        {
            return events.ContainsKey(eventName);
        }

        //Determines if the function is listening to the specified event
        public bool ListenerExists(string eventName, Action<object> eventFunc)
        {
            // A listener flagged for removal still counts as existing until the next SendEvent.
            return events.ContainsKey(eventName) && events[eventName].Contains(eventFunc);
        }

        //Removes a specific listener. Flags it to be removed later to prevent concurrent modification errors
        public void RemoveListener(string eventName, Action<object> eventFunc)
        {
            if (!EventExists(eventName))
            {
                return;
            }

            if (!toRemoveEvents.ContainsKey(eventName))
            {
                toRemoveEvents[eventName] = new List<Action<object>>();
            }

            if (!toRemoveEvents[eventName].Contains(eventFunc))
            {
                toRemoveEvents[eventName].Add(eventFunc);
            }
        }

        //Removes all listeners on the specified event
        public void RemoveEvent(string eventName)
        {
            if (!EventExists(eventName))
            {
                return;
            }

            // This takes effect at once, unlike RemoveListener. Pending removals for this name
            // find no key later and do nothing.
            events[eventName].Clear();
            events.Remove(eventName);
        }

        //Clears all events and listeners
        public void RemoveAllEvents()
        {
            // Pending removals are kept and apply at the next SendEvent to whatever is registered
            // then.
            events.Clear();
        }

        //Prints all events currently registered with their listener counts
        public void PrintEvents()
        {
            Debug.Log("EventDispatcher: Printing Events");

            foreach (KeyValuePair<string, List<Action<object>>> eventPair in events)
            {
                Debug.Log("EventDispatcher: Event Name - " + eventPair.Key + " Number of Listeners - " + eventPair.Value.Count);
            }

            Debug.Log("EventDispatcher: Printing End");
        }

        //Goes through all flagged events that are due to be removed
        private void RemoveFlaggedEvents()
        {
            foreach (KeyValuePair<string, List<Action<object>>> removeEventPair in toRemoveEvents)
            {
                List<Action<object>> removeFuncList = removeEventPair.Value;

                foreach (Action<object> removeFunc in removeFuncList)
                {
                    List<Action<object>> eventActions;
                    if (events.TryGetValue(removeEventPair.Key, out eventActions) && eventActions.Contains(removeFunc))
                    {
                        eventActions.Remove(removeFunc);
                    }
                }
            }

            toRemoveEvents.Clear();
        }
    }
}
