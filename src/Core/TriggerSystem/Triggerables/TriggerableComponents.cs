/*
 * Relays one trigger to several components. In Awake it registers with the trigger and in
 * OnDestroy it unregisters. Each firing calls OnTrigger on every listed TriggerableComponent, in
 * array order, with the trigger's parameter.
 */
using UnityEngine;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;

namespace Assets.Scripts.Core.TriggerSystem.Triggerables
{
    public class TriggerableComponents : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private TriggerableComponent[] triggerableComponents;
        [SerializeField]
        private TriggerObject trigger;

        public void Awake()
        {
            // The trigger field must be assigned before Awake runs, because it is dereferenced
            // here.
            trigger.AddTriggerable(this);
        }

        public void OnDestroy()
        {
            trigger.RemoveTriggerable(this);
        }

        public void HandleTrigger(TriggerObject sourceTrigger, object parameters)
        {
            // The parameter is passed through unchanged, so every component sees the same value.
            foreach (TriggerableComponent component in triggerableComponents)
            {
                component.OnTrigger(parameters);
            }
        }
    }
}
