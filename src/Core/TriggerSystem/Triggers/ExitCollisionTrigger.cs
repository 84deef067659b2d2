using UnityEngine;

using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.Core.TriggerSystem.Triggers
{
    public class ExitCollisionTrigger : CollisionTrigger
    {
        protected const string TRIGGER_TYPE = "ObjectCollisionExit";

		/// <summary>
		/// Unity calls this when a collider leaves. allowedTypes filters it.
		/// </summary>
		public void OnTriggerExit(Collider collider)
		{
			ObjectCollision(collider.gameObject);
		}
    }
}
