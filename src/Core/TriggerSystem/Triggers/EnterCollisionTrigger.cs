/*
 * Fires when another collider enters this trigger collider, passing the other GameObject through
 * CollisionTrigger's allowed-type filter.
 */
using UnityEngine;

using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TriggerSystem.Triggers
{
    public class EnterCollisionTrigger : CollisionTrigger
    {
        protected const string TRIGGER_TYPE = "ObjectCollisionEnter";

        public override string TriggerType
        {
            get
            {
                return TRIGGER_TYPE;
            }
        }

        public void OnTriggerEnter(Collider collider)
        {
            ObjectCollision(collider.gameObject);
        }
    }
}
