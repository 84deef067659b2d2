/*
 * Turns trigger firings into dispatcher events. In Awake, each configured entry registers this
 * object with its trigger and records an event name and a parameter for that trigger. When a
 * trigger fires, its mapped event is sent with the stored parameter, and the parameter the trigger
 * supplied is ignored.
 */
using System.Collections.Generic;

using UnityEngine;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;

namespace Assets.Scripts.Core.TriggerSystem.Triggerables
{
    public class TriggerableEvent : MonoBehaviour, ITriggerable
    {

        public List<TriggerableCustomEvent> triggerElements;

        /// <summary>
        /// Keyed by trigger, so each trigger maps to exactly one event. Listing the same trigger
        /// twice makes Dictionary.Add throw during Awake.
        /// </summary>
        Dictionary<TriggerObject, string> eventsDictionary;
        Dictionary<TriggerObject, object> parametersDictionary;

        public void Awake()
        {
            eventsDictionary = new Dictionary<TriggerObject, string>();
            parametersDictionary = new Dictionary<TriggerObject, object>();

            foreach (TriggerableCustomEvent eventObj in triggerElements)
            {
                eventObj.trigger.AddTriggerable(this);
                eventsDictionary.Add(eventObj.trigger, eventObj.event_type);
                // The parameter is computed once here, so editing the entry's fields later has no
                // effect.
                parametersDictionary.Add(eventObj.trigger, GetParameters(eventObj));
            }
        }

        public void OnDestroy()
        {
            foreach (TriggerableCustomEvent eventObj in triggerElements)
            {
                eventObj.trigger.RemoveTriggerable(this);
            }
        }

        public void HandleTrigger(TriggerObject sourceTrigger, object parameters)
        {
            // Triggers missing from the map are ignored.
            if (eventsDictionary.ContainsKey(sourceTrigger))
            {
                EventDispatcher.Instance.SendEvent(eventsDictionary[sourceTrigger], parametersDictionary[sourceTrigger]);
            }
        }

        object GetParameters(TriggerableCustomEvent eventObj)
        {
            // For example, parameterType INT with params_int 3 sends a boxed 3. Any enum value not
            // listed here sends null.
            switch (eventObj.parameterType)
            {
                case ParameterType.FLOAT:
                    return eventObj.params_float;
                case ParameterType.INT:
                    return eventObj.params_int;
                case ParameterType.GAMEOBJECT:
                    return eventObj.params_go;
                case ParameterType.STRING:
                    return eventObj.params_str;
                default:
                    return null;
                    
            }
        }
    }
}
