/*
 * Trigger entry that also holds a GameObject to create and a Transform, both assigned in the
 * inspector.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements
{
    [Serializable]
    public class TriggerableInstantiateElement : TriggerableElement
    {
        public GameObject toCreate;
        public Transform worldTransform;
    }
}
