/*
 * Static bridge from raw touches to touch triggers. StartMonitoring subscribes to "TouchStart" and
 * StopMonitoring unsubscribes, with IsWorking keeping each call from running twice. For each touch
 * start that is not over UI, a ray from the touch position looks for a touchable, and every
 * TouchTrigger on the hit object receives the finger id.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Core.TouchableObjects
{
    public static class TouchableSignaler
    {
        public static bool IsWorking { get; private set; }

        public static void StartMonitoring()
        {
            // Without this guard, a repeated call would add the handler again and fire triggers
            // twice per touch.
            if (IsWorking)
            {
                return;
            }

            IsWorking = true;

            EventDispatcher dispatcher = EventDispatcher.Instance;

            dispatcher.AddListener("TouchStart", OnTouchStart);
        }

        public static void StopMonitoring()
        {
            if (!IsWorking)
            {
                return;
            }

            IsWorking = false;

            EventDispatcher dispatcher = EventDispatcher.Instance;

            dispatcher.RemoveListener("TouchStart", OnTouchStart);
        }

        static void OnTouchStart(object parameters)
        {
            Touch touch = (Touch) parameters;
            if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                Transform hitObject = RaycastHelper.ScreenRayToTouchable(touch.position);
                if (hitObject != null)
                {
                    // Only components on the hit transform itself are collected. Its children and
                    // parents are not searched.
                    TouchTrigger[] triggers = hitObject.GetComponents<TouchTrigger>();

                    foreach (TouchTrigger trigger in triggers)
                    {
                        trigger.OnTrigger(touch.fingerId);
                    }
                }
            }
        }
    }
}
