/*
 * Trigger entry that carries one float value assigned in the inspector.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableNumberElement : TriggerableElement
    {
        public float value;
    }
}
