/*
 * Fires when another collider leaves this trigger collider, using the same allowed-type filter as
 * the enter variant.
 */
using UnityEngine;

using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TriggerSystem.Triggers
{
    public class ExitCollisionTrigger : CollisionTrigger
    {
        protected const string TRIGGER_TYPE = "ObjectCollisionExit";

        public override string TriggerType
        {
            get
            {
                return TRIGGER_TYPE;
            }
        }

		public void OnTriggerExit(Collider collider)
		{
			ObjectCollision(collider.gameObject);
		}
    }
}
