 /*
  * Base for components that must unsubscribe from the dispatcher; OnDestroy calls RemoveListeners.
  */
 namespace Assets.Scripts.Core.Events
{
    using UnityEngine;

    public abstract class EventListener : MonoBehaviour
    {
        public abstract void RemoveListeners();

        public void OnDestroy()
        {
            RemoveListeners();
        }
    }
}
