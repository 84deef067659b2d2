/*
 * Lets a scene component raise a named event on the shared dispatcher, passing no parameters.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Events
{
    using UnityEngine;
    using Evdalor.DUCK.Singleton;

    public class EventDispatchObject : MonoBehaviour
    {
        public void SendEvent(string eventName)
        {
            GenericSingleton<EventDispatcher>.Instance.SendEvent(eventName);
        }
    }
}
