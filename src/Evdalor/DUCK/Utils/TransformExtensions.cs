using System;
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Destroys all children of the transform.
		/// </summary>
		/// <param name="transform">The parent transform.</param>
		public static void DestroyAllChildren(this Transform transform)
		{
			// Going backwards keeps the remaining indices valid when DestroyImmediate removes a
			// child at once.
			for(int i = transform.childCount - 1; i >= 0; i--)
			{
				var child = transform.GetChild(i);

				// Destroy is not allowed outside play mode, so DestroyImmediate is used there. In
				// play mode Destroy waits until the end of the frame, so childCount is unchanged
				// until then.
				if(!Application.isPlaying)
				{
					UnityEngine.Object.DestroyImmediate(child.gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// Loops through all children of a transform and performs an action on each one.
		/// </summary>
		/// <param name="transform">Transform with children.</param>
		/// <param name="action">The action to perform on each child.</param>
		public static void ForEach(this Transform transform,Action<Transform> action)
		{
			if(action == null)
			{
				throw new ArgumentNullException("action");
			}

			// Visits direct children only, not grandchildren.
			foreach(Transform child in transform)
			{
				action(child);
			}
		}

		/// <summary>
		/// Returns whether or not a Game Object's Transform is in View of a specified camera.
		/// </summary>
		/// <param name="transform">The gameobject's tranform you wish to test</param>
		/// <param name="camera">The camera you wish to test against.</param>
		/// <returns>True if in View of Camera.</returns>
		public static bool IsInViewOf(this Transform transform,Camera camera)
		{
			//Validate Arguments - NEVER Trust The User.
			if(camera == null)
			{
				throw new ArgumentNullException("camera");
			}

			// Only the pivot position is tested, not renderer bounds. z > 0 means in front of the
			// camera, and a point exactly on a viewport edge counts as out of view.
			if(transform == null)
			{
				throw new ArgumentNullException("transform");
			}

			//Get the viewport position.

			var viewportPosition = camera.WorldToViewportPoint(transform.position);

			//Test if the position is in front of the camera and inside the viewport.
			return viewportPosition.z > 0 && viewportPosition.x > 0 && viewportPosition.x < 1 && viewportPosition.y > 0 && viewportPosition.y < 1;
		}

	}
}
