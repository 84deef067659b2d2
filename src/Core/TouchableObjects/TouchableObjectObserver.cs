/*
 * Base class for components that react when any touchable object is grabbed or released. Start
 * subscribes to "ObjectTouched" and "ObjectReleased", begins with an empty filter, and then calls
 * SetUp. A subclass may call SetObserveList from SetUp to set the TouchableType values it cares
 * about. Each event's GameObject is checked for a TouchableObject; if its type passes the filter,
 * HandleTouchable receives it with true for touched or false for released.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;

namespace Assets.Scripts.Core.TouchableObjects
{
    public abstract class TouchableObjectObserver : EventListener
    {
        List<string> toObserveList;

        public abstract void SetUp();

        protected virtual void Start()
        {
            EventDispatcher dispatcher = EventDispatcher.Instance;

            dispatcher.AddListener("ObjectTouched", OnObjectTouched);
            dispatcher.AddListener("ObjectReleased", OnObjectReleased);

            // An empty list means every type is observed. The list must exist before SetUp runs.
            toObserveList = new List<string>();

            SetUp();
        }

        protected void SetObserveList(string[] toObserveArray)
        {
            // A null array leaves the current filter unchanged.
            if (toObserveArray != null)
            {
                toObserveList = new List<string>(toObserveArray);
            }
        }

		public override void RemoveListeners()
		{
			EventDispatcher dispatcher = EventDispatcher.Instance;

            dispatcher.RemoveListener("ObjectTouched", OnObjectTouched);
            dispatcher.RemoveListener("ObjectReleased", OnObjectReleased);
		}

        protected abstract void HandleTouchable(string touchableType, GameObject touchedObject, bool wasTouched);

        void OnObjectTouched(object parameters)
        {
            HandleEvent(parameters, true);
        }

        void OnObjectReleased(object parameters)
        {
            HandleEvent(parameters, false);
        }

        private void HandleEvent(object parameters, bool touched)
        {
            GameObject touchedObject = (GameObject) parameters;
            // Objects without a TouchableObject are ignored.
            TouchableObject touchable = touchedObject.GetComponent<TouchableObject>();

            if (touchable != null)
            {
                // For example, the filter {"NavMesh"} passes a TouchableNavMeshObject but not an
                // object whose type is "BASE". An empty filter passes both.
                if (toObserveList.Contains(touchable.TouchableType) || toObserveList.Count == 0)
                {
                    HandleTouchable(touchable.TouchableType, touchedObject, touched);
                }
            }
        }
    }
}
