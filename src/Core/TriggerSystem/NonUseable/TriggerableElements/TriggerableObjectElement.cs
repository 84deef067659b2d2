/*
 * Trigger entry whose value can be a reference to any Unity object.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableObjectElement : TriggerableElement
    {
        public UnityEngine.Object value;
    }
}
