/*
 * Tests whether a GameObject is in a camera's view through its transform.
 */
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	public static class GameObjectExtensions
	{

		public static bool IsInViewOf(this GameObject gameObject,Camera camera)
		{
			return gameObject.transform.IsInViewOf(camera);
		}

	}
}
