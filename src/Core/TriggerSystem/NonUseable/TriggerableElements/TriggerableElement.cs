/*
 * Inspector entry naming a TriggerObject. Triggerable registers with the trigger of each entry.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableElement
    {
        public string name;
        public TriggerObject trigger;
    }
}
