/*
 * Base class for triggers fired by physics overlaps. Start makes the collider a trigger and the
 * rigidbody kinematic with gravity off, so overlaps are reported without any physical response.
 * Subclasses pass the other object to ObjectCollision. It fires only if allowedTypes is empty or
 * the object has a component named by one of the entries.
 */
using System.Linq;

using UnityEngine;

namespace Assets.Scripts.Core.TriggerSystem.NonUseable
{
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(Rigidbody))]
    public abstract class CollisionTrigger : TriggerObject
    {
        public string[] allowedTypes;

        protected Rigidbody RigidbodyComponent { get; private set;}
        protected Collider ColliderObject { get; private set;}

        public void Start()
        {
            ColliderObject = GetComponent<Collider>();
            ColliderObject.isTrigger = true;

            RigidbodyComponent = GetComponent<Rigidbody>();
            RigidbodyComponent.isKinematic = true;
            RigidbodyComponent.useGravity = false;
        }

        protected void ObjectCollision(GameObject collisionObject)
        {
            bool okToGo = true;

            //If there are any allow types given
            if (allowedTypes.Length > 0)
            {
                // GetComponent(string) matches by type name. For example,
                // {"Rigidbody","PlayerController"} fires if either component is present on the
                // object.
                okToGo = allowedTypes.Any((string type) => { return HasType(type, collisionObject); });
            }

            if (okToGo)
            {
                OnTrigger(collisionObject);
            }
        }

        private static bool HasType(string scriptType, GameObject collidedObject)
        {
            return collidedObject.GetComponent(scriptType) != null;
        }
    }
}
