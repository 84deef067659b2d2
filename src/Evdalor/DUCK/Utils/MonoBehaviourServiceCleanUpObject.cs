/*
 * When destroyed, asks the assigned MonoBehaviourServiceInstance to clean up; the property must be
 * set beforehand.
 */
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	public sealed class MonoBehaviourServiceCleanUpObject:MonoBehaviour
	{
		public MonoBehaviourServiceInstance monoBehaviourServiceInstance { private get; set; }

		private void OnDestroy()
		{
			monoBehaviourServiceInstance.CleanUp();
		}

	}
}
