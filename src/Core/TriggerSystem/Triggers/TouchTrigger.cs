/*
 * Fires for a touch, receiving a boxed finger id from TouchableSignaler. It remembers the last
 * accepted id in TouchIndex and can ignore fingers at or above a limit.
 */
using UnityEngine;

using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TriggerSystem.Triggers
{
    [RequireComponent(typeof(Collider))]
    public class TouchTrigger : TriggerObject
    {
        protected const string TRIGGER_TYPE = "Touch";

        public override string TriggerType
        {
            get
            {
                return TRIGGER_TYPE;
            }
        }

        public int TouchIndex { get; private set; }

        /// <summary>
        /// A negative value means no limit. With touchLimit 2, finger ids 0 and 1 fire and id 2 is
        /// ignored.
        /// </summary>
        public int touchLimit = -1;

        public virtual void Start()
        {
            TouchIndex = -1;
        }

        public override void OnTrigger(object parameters)
        {
            int touchId = (int) parameters;

            //If the limit isn't unlimited (negative) and we've gone past it for this object
            if (touchLimit >= 0 && touchId >= touchLimit)
            {
                return;
            }

            UpdateTouchIndex(touchId);

            // Passes the id on as a boxed int, which is what TouchableObject.HandleTrigger casts.
            base.OnTrigger(touchId);
        }

        protected void UpdateTouchIndex(int newIndex)
        {
            TouchIndex = newIndex;
        }
    }
}
