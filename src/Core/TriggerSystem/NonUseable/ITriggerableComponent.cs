/*
 * Component-level trigger hook that receives only untyped parameters, with no source trigger.
 */
using UnityEngine;


namespace Assets.Scripts.Core.TriggerSystem.NonUseable  {
    public interface ITriggerableComponent  {
        void OnTrigger(object parameters);
    }
}
