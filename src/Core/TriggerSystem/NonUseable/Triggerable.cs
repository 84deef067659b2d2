/*
 * Base class for listeners that respond to triggers configured in the inspector. Start registers
 * the object with the trigger of each TriggerableElement that has one, and RemoveListeners
 * unregisters it. Subclasses implement HandleTrigger, which every registered trigger calls with
 * itself and its parameter.
 */
using System.Linq;

using UnityEngine;

using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable
{
    public abstract class Triggerable : EventListener, ITriggerable
    {
        [SerializeField]
        private TriggerableElement[] triggerElements;

        /// <summary>
        /// Empty virtual method so overrides can safely call base.Awake.
        /// </summary>
        protected virtual void Awake() { }

        protected virtual void Start()
        {
            AttachTriggerable(triggerElements);
        }

        /// <summary>
        /// Detaches from the triggers that Start attached to. Subclasses add their own listeners,
        /// remove them themselves and call this too.
        /// </summary>
        public override void RemoveListeners()
        {
            foreach (TriggerableElement element in triggerElements)
            {
                // Skips entries without a trigger, matching the filter used at registration.
                if (element.trigger != null)
                {
                    element.trigger.RemoveTriggerable(this);
                }
            }
        }

        protected void AttachTriggerable(TriggerableElement[] elements)
        {
            // Entries without a trigger are skipped. If the same trigger is listed twice, this
            // object is registered twice and handles each firing twice.
            var list = elements.Where((TriggerableElement element) => { return element.trigger != null; });

            foreach (TriggerableElement element in list)
            {
                element.trigger.AddTriggerable(this);
            }
        }

        public abstract void HandleTrigger(TriggerObject sourceTrigger, object parameters);
    }
}
