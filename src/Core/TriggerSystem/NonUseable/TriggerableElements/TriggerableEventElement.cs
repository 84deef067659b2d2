/*
 * String trigger entry that also carries a separate parameters string alongside its inherited
 * value.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableEventElement : TriggerableStringElement
    {
        public string parameters;
    }
}
