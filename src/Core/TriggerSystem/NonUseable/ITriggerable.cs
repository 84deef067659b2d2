/*
 * Handles a trigger, given its source TriggerObject and untyped parameters.
 */
using UnityEngine;


namespace Assets.Scripts.Core.TriggerSystem.NonUseable {
    public interface ITriggerable   {
        void HandleTrigger(TriggerObject sourceTrigger, object parameters);
    }
}
