/*
 * Trigger entry that carries one string value. TriggerableEventElement builds on it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableStringElement : TriggerableElement
    {
        public string value;
    }
}
