/*
 * Base class for objects that a touch can grab. A trigger calls HandleTrigger with a finger id.
 * TouchObject claims the object for that finger if it is free, runs OnTouch and sends
 * "ObjectTouched". When a "TouchEnd" event carries the same finger id, the claim is cleared,
 * TouchEnded runs and "ObjectReleased" is sent.
 */
using UnityEngine;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Events;
using Assets.Scripts.Utils;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TouchableObjects
{
    public abstract class TouchableObject : Triggerable
    {
        private readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;

        protected override void Start()
        {
            base.Start();
         
            // Puts the object on the touchable layer so raycasts for touchables can hit it.
            gameObject.layer = RaycastHelper.TouchableLayerId;
            TouchIndex = NO_TOUCH_INDEX;

            eventDispatcher.AddListener("TouchEnd", OnTouchEnd);
        }

        protected abstract void OnTouch();

        protected abstract void TouchEnded(object parameters=null);

        public virtual string TouchableType { 
            get
            {
                return "BASE";
            }
        }

        public int TouchIndex { get; private set; }

        public const int NO_TOUCH_INDEX = -1;

        public override void HandleTrigger(TriggerObject sourceTrigger, object parameters)
        {
            // parameters must be a boxed int finger id, which TouchTrigger supplies.
            TouchObject((int) parameters);
        }

        public void TouchObject(int touchId)
        {
            // An object that is already held ignores other fingers until the holding finger lifts.
            if (TouchIndex != NO_TOUCH_INDEX)
            {
                return;
            }

            TouchIndex = touchId;

            OnTouch();

            eventDispatcher.SendEvent("ObjectTouched", gameObject);
        }

		public override void RemoveListeners()
		{
            base.RemoveListeners();
            eventDispatcher.RemoveListener("TouchEnd", OnTouchEnd);
		}

        void OnTouchEnd(object parameters)
        {
            Touch touch = (Touch) parameters;

            if (TouchIndex == touch.fingerId)
            {
                // Cleared before TouchEnded runs, so the object is already free during the
                // subclass callback.
                TouchIndex = NO_TOUCH_INDEX;
                TouchEnded(parameters);

                eventDispatcher.SendEvent("ObjectReleased", gameObject);
            }
        }
    }
}
