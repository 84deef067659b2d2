using Assets.Scripts.Core.Events;
using Assets.Scripts.Utils;
using Evdalor.DUCK.Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Core.Cameras
{
	/// <summary>
	/// Drags the camera on X and Z with finger 0, carries momentum after release, follows the first
	/// touched object, and clamps X and Z to bounds. Y is never changed.
	/// </summary>
	public class MainCameraController:MonoBehaviour
	{
		#region Serialized Fields

		/// <summary>
		/// The range we want to restrict the viewport into, the top left - bottom right bound.
		/// </summary>
		[Tooltip("Top Left of the camera restriction.")]

		[SerializeField]
		private Vector3 topLeftBound;

		/// <summary>
		/// The x and z of topLeftBound must be at most those of bottomRightBound for the clamp to
		/// leave a range.
		/// </summary>
		[Tooltip("Bottom Right of the camera restriction.")]
		[SerializeField]
		private Vector3 bottomRightBound;


		/// <summary>
		/// With 0.4 the central band spans viewport 0.3 to 0.7 on both axes.
		/// </summary>
		[Tooltip("Central Area -- Percentage from the centre of viewport.")]

		[Range(0,1)] [SerializeField]
		private float centralArea;

		[Tooltip("Tracing speed slow --> fast when target close --> far to the the central area.")]

		[Range(0,1)] [SerializeField]
		private float tracingSpeedMultiplierMin;
		[Range(0,20)] [SerializeField] [Tooltip("Tracing speed slow --> fast when target close --> far to the the central area.")]
		private float tracingSpeedMultiplierMax;

		[Tooltip("The drag multiplier applied onto the momentum decay.")]
		[Range(0,15)] [SerializeField]
		private float momentumDrag;

		#endregion Serialized Fields

		/// <summary>
		/// Set true in Start. While false, Update returns before clamping, and a new touch cannot
		/// begin a drag.
		/// </summary>
		public bool IsCameraMoveEnabled
		{
			get;
			set;
		}

		#region Private Fields



		private Camera mainCamera;

		private bool requestedDraggingCamera;

		//Starting point of a dragging, will be reset if user release their finger.
		private Vector3 startDraggingPoint;    

		private Vector3 targetCameraPosition;

		//Last frameapplied camera position offset
		private Vector3 lastFrameDiffPos;    

		//After the drag action end, the (camera) will have any remaining momentum that will gradually fadeout.
		private Vector3 remainingMomentum;   

		//Time of the last dragging frame
		private float lastFrameTime;

		//objects (if any) that requires special track.
		private readonly List<GameObject> trackingObjects = new List<GameObject>();     

		//Position that a tracking object was previous dragging from
		private Vector3 lastTracingPoint;                            



		#endregion

		#region Monobehaviour Methods

		private void Awake()
		{
			// Camera.main is read once, so a later change of main camera is not followed.
			mainCamera = Camera.main;
		}

		private void Start()
		{
			var eventDispatcher = EventDispatcher.Instance;

			eventDispatcher.AddListener("TouchStart", OnTouchStart);
			eventDispatcher.AddListener("TouchMoved", OnTouchMoved);
			eventDispatcher.AddListener("TouchStationary", OnTouchStationary);
			eventDispatcher.AddListener("TouchEnd", OnTouchEnded);
			eventDispatcher.AddListener("ObjectTouched", OnObjectTouched);
			eventDispatcher.AddListener("ObjectReleased", OnObjectReleased);

			//Make sure that the target position snaps to the main camera.
			targetCameraPosition = mainCamera.transform.position;

			IsCameraMoveEnabled = true;
		}

		private void OnTouchStart(object parameters)
		{
			var touch = (Touch)parameters;

			// Only finger 0 can drag, and not when the touch starts over a UI element. Each new
			// drag clears the old offset and momentum.
			if(touch.fingerId == 0 && !EventSystem.current.IsPointerOverGameObject(touch.fingerId) && IsCameraMoveEnabled)
			{
				// This start point stays fixed for the whole drag, and each move measures its
				// offset from it.
				startDraggingPoint = RaycastHelper.ScreenRayToFloor(touch.position);
				targetCameraPosition = mainCamera.transform.position;
				lastFrameDiffPos = Vector3.zero;
				lastFrameTime = Time.time;
				remainingMomentum = Vector3.zero;

				requestedDraggingCamera = true;
			}
		}

		private void OnTouchMoved(object parameters)
		{
			var touch = (Touch)parameters;

			if(requestedDraggingCamera && touch.fingerId == 0)
			{
				// The offset is measured after the camera has already moved during this drag.
				// Update adds it every frame until the next touch event.
				lastFrameDiffPos = startDraggingPoint - RaycastHelper.ScreenRayToFloor(touch.position);
				lastFrameTime = Time.time;
			}
		}

		private void OnTouchStationary(object parameters)
		{
			var touch = (Touch)parameters;

			if(requestedDraggingCamera && touch.fingerId == 0)
			{
				// A still finger zeroes the offset, so the camera stops and a release right after
				// carries no momentum.
				lastFrameDiffPos = Vector3.zero;
				lastFrameTime = Time.time;
			}
		}

		private void OnTouchEnded(object parameters)
		{
			var touch = (Touch)parameters;

			if(requestedDraggingCamera && touch.fingerId == 0)
			{
				// Momentum is the last offset divided by the time since the last move or
				// stationary event. An offset of (0.2, 0, 0) set 0.05 s ago gives 4 units per
				// second.
				targetCameraPosition = mainCamera.transform.position;
				//During the next updates, the camera will have 'some momentum to move' even if the user had stopped dragging .
				remainingMomentum = lastFrameDiffPos / ( Time.time - lastFrameTime );
				lastFrameDiffPos = Vector3.zero;
				requestedDraggingCamera = false;
			}
		}

		private void OnObjectTouched(object parameters)
		{
			var touchedObject = parameters as GameObject;

			if(touchedObject == null)
				return;

			// Duplicate touches are not added twice. Only the first entry is followed.
			if(!trackingObjects.Contains(touchedObject))
				trackingObjects.Add(touchedObject);

			// The trace point is set only when the first object arrives, so the first tracking
			// frame sees no movement.
			if(trackingObjects.Count == 1)
				lastTracingPoint = trackingObjects[0].transform.position;
		}

		private void OnObjectReleased(object parameters)
		{
			var releasedObject = parameters as GameObject;

			if(releasedObject == null)
				return;

			if(trackingObjects.Contains(releasedObject))
			{
				// When the followed object leaves and another remains, the trace point moves to
				// the next object. This avoids a one-frame jump equal to the distance between
				// them.
				if(trackingObjects.IndexOf(releasedObject) == 0 && trackingObjects.Count > 1)
					lastTracingPoint = trackingObjects[1].transform.position;//Moving the centering point the second object, if there is at least 2 objects.

				trackingObjects.Remove(releasedObject);
			}

			// Any release stops momentum and the drag offset, even for an object that was not
			// tracked.
			remainingMomentum = Vector3.zero;
			lastFrameDiffPos = Vector3.zero;
		}

		private void Update()
		{
			if(!IsCameraMoveEnabled)
				return;

			#region Tracking Target/Object

			if(trackingObjects.Count > 0)
			{
				// Only the first tracked object is followed, and while any object is tracked, drag
				// input is ignored.
				var currentTracingPoint = trackingObjects [0].transform.position;
				Vector3 viewportPos = mainCamera.WorldToViewportPoint(currentTracingPoint); // object's position, convert to viewport ratio (0-1).

				//Viewport's size that is considered is 'off-center', so the function can start moving toward the target.
				float centralAreaOutsideBoundMax = ( 1f + centralArea ) * 0.5f;
				// With centralArea 0.4 these are 0.7 and 0.3.
				float centralAreaOutsideBoundMin = ( 1f - centralArea ) * 0.5f;

				//Applying new view position.
				Vector3 diffPos = currentTracingPoint - lastTracingPoint;
				// X follows the object only when it is left of the band with a positive x step, or
				// right of it with a negative one. Otherwise x is held.
				if(viewportPos.x < centralAreaOutsideBoundMin && diffPos.x > 0)
				{
					// This is the distance past the band edge as a fraction of half the viewport.
					// At viewport x 0.1 with band edge 0.3 it gives 0.4. The right-hand case gives
					// a negative value, and squaring removes the sign.
					float diffEdgeState = ( centralAreaOutsideBoundMin - viewportPos.x ) / ( 0.5f );
					diffPos.x *= GetSpeedMultiplierWithEaseQuadOut(diffEdgeState);
				}
				else if(viewportPos.x > centralAreaOutsideBoundMax && diffPos.x < 0)
				{
					float diffEdgeState = ( centralAreaOutsideBoundMax - viewportPos.x ) / ( 0.5f );
					diffPos.x *= GetSpeedMultiplierWithEaseQuadOut(diffEdgeState);
				}
				else
				{
					diffPos.x = 0;
				}

				// Viewport y drives world z, because the camera moves only on X and Z.
				if(viewportPos.y < centralAreaOutsideBoundMin && diffPos.z > 0)
				{
					float diffEdgeState = ( centralAreaOutsideBoundMin - viewportPos.y ) / ( 0.5f );
					diffPos.z *= GetSpeedMultiplierWithEaseQuadOut(diffEdgeState);
				}
				else if(viewportPos.y > centralAreaOutsideBoundMax && diffPos.z < 0)
				{
					float diffEdgeState = ( centralAreaOutsideBoundMax - viewportPos.y ) / ( 0.5f );
					diffPos.z *= GetSpeedMultiplierWithEaseQuadOut(diffEdgeState);
				}
				else
				{
					diffPos.z = 0;
				}

				// Tracking rebuilds the target from the current camera position every frame.
				targetCameraPosition = mainCamera.transform.position;
				targetCameraPosition += diffPos;
				lastTracingPoint = currentTracingPoint;
			}

			#endregion

			#region Dragging

			else if(requestedDraggingCamera)
			{
				//Basically the movement is done by OnTouchMove command above. And any diff pos will have a momentum physics done during remaining Update().
				targetCameraPosition += lastFrameDiffPos;
			}
			else 

			#endregion

			#region Momentum

			//If it has any remianing momentum
			if(remainingMomentum.sqrMagnitude > 0)
			{
				//Divide the momentum accross multiple frame - the momentum will gradually fade-out (decrease remainging momentum by the current distance that it'd move.)
				//So, when the fade has finished, the remaining momentum would be 0.
				Vector3 curDistOffset = remainingMomentum * Time.deltaTime;
				// The bare else above means momentum applies only when nothing is tracked and no
				// drag is active.
				targetCameraPosition += curDistOffset;
				// Each frame removes (1 + momentumDrag)·deltaTime of the momentum, at most all of it.
				// With drag 4 at 0.02 s, 90% remains per frame.
				remainingMomentum *= Mathf.Max(0f, 1f - Time.deltaTime * (1f + momentumDrag));
			}

			#endregion

			//Always clamp camera as the last forced procedure of the update.
			targetCameraPosition.x = Mathf.Clamp(targetCameraPosition.x, topLeftBound.x, bottomRightBound.x);
			// The clamp runs after tracking, dragging and momentum alike.
			targetCameraPosition.z = Mathf.Clamp(targetCameraPosition.z, topLeftBound.z, bottomRightBound.z);
			mainCamera.transform.position = targetCameraPosition;
		}

		#endregion Monobehaviour Methods

		#region Private Methods

		private float GetSpeedMultiplierWithEaseQuadOut(float state)
		{
			// The state is squared. Viewport positions beyond the screen give values above 1, and
			// Lerp clamps those to the maximum.
			return Mathf.Lerp(tracingSpeedMultiplierMin, tracingSpeedMultiplierMax, state * state);
		}

		private void OnDestroy()
		{
			// Removes the same six listeners that Start added.
			var eventDispatcher = EventDispatcher.Instance;

			eventDispatcher.RemoveListener("TouchStart", OnTouchStart);
			eventDispatcher.RemoveListener("TouchMoved", OnTouchMoved);
			eventDispatcher.RemoveListener("TouchEnd", OnTouchEnded);
			eventDispatcher.RemoveListener("ObjectTouched", OnObjectTouched);
			eventDispatcher.RemoveListener("ObjectReleased", OnObjectReleased);
			eventDispatcher.RemoveListener("TouchStationary", OnTouchStationary);
		}

		#endregion
	}
}
