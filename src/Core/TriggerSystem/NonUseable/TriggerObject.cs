/*
 * Core of the trigger system. A TriggerObject keeps a list of ITriggerable receivers, and
 * OnTrigger hands itself and a parameter to each non-null receiver. Receivers join with
 * AddTriggerable and leave with RemoveTriggerable. A trigger can be switched off in the inspector,
 * or set to switch itself off after its first firing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable
{
    [Serializable]
    public class EventString
    {
        public string type;
    }

    public abstract class TriggerObject : MonoBehaviour
    {
        [SerializeField]
        private bool triggerEnabled = true;
        [SerializeField]
        private bool disableOnTrigger;

        /// <summary>
        /// Subclasses declare their own TRIGGER_TYPE, which hides this one, and override
        /// TriggerType to return it. Without an override, TriggerType is null.
        /// </summary>
        protected const string TRIGGER_TYPE = null;

        public virtual string TriggerType
        {
            get
            {
                return TRIGGER_TYPE;
            }
        }

        protected List<ITriggerable> TriggerableList { get; private set; }

        public void AddTriggerable(ITriggerable controller)
        {
            // The list is created lazily. Until a receiver is added, SendTrigger returns early.
            if (TriggerableList == null)
            {
                TriggerableList = new List<ITriggerable>();
            }

            // No duplicate check is made, so a receiver added twice is called twice per firing.
            TriggerableList.Add(controller);
        }

        public void RemoveTriggerable(ITriggerable controller)
        {
            // Removing a receiver that was never added does nothing. Remove takes off only one
            // copy of a duplicate.
            if (TriggerableList != null && TriggerableList.Contains(controller))
            {
                TriggerableList.Remove(controller);
            }
        }

        public virtual void OnTrigger(object parameters)
        {
            SendTrigger(parameters);
        }

        protected void SendTrigger(object parameters)
        {
            if (!triggerEnabled || null == TriggerableList)
            {
                return;
            }

            // Null entries are skipped rather than removed from the list.
            var list = from triggerable in TriggerableList
                where triggerable != null
                select triggerable;

            foreach (ITriggerable triggerable in list)
            {
                triggerable.HandleTrigger(this, parameters);
            }

            // The trigger disables itself only after all receivers have run, so its one firing
            // still reaches every receiver. Later calls return early.
            if (disableOnTrigger)
            {
                triggerEnabled = false;
            }
        }
    }
}
