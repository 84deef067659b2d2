/*
 * Base class for components that TriggerableComponents calls with the trigger's parameter each
 * time its trigger fires.
 */
using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable
{
    public abstract class TriggerableComponent : MonoBehaviour, ITriggerableComponent
    {
        public abstract void OnTrigger(object parameters=null);
    }
}
