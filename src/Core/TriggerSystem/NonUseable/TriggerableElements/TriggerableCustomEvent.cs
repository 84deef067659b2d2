/*
 * Inspector entry that pairs a trigger with an event name and one parameter. parameterType selects
 * which params_ field TriggerableEvent sends.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableCustomEvent : TriggerableElement
    {
        public string event_type;
        public float params_float;
        public int params_int;
        public string params_str;
        public GameObject params_go;
        public ParameterType parameterType;
    }
}
