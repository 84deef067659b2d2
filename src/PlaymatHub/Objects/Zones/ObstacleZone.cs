/*
 * Blocks navigation until a matching car is parked on the zone and the removal button is pressed.
 * Awake creates a road-works animation beside the zone, and Activate turns the NavMeshObstacle on
 * and resets the solved state. A matching car shows the button and subscribes to
 * "StartObstacleRemoval". An event carrying this zone's ObstacleId solves the zone, raises
 * OnZoneSolved and starts removal. Deactivate works in two stages keyed on active: the first call
 * starts the animation and removal sound, and any later call hides the object.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Localisation;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects.InteractiveObjects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.Zones
{
    [RequireComponent(typeof(Collider))]
    public class ObstacleZone : HotSpotZone
    {
        [SerializeField]
        private RoadWorksAnimController roadWorksAnimPrefab;
        [HideInInspector]
        public int ObstacleId;
        [HideInInspector]
        public SetCarPath setCarPath;

        [SerializeField]
        private AudioClip removalSound;

        private RoadWorksAnimController roadWorksAnimController;
        private bool active;
        private bool isWaitingForBuildButton;
        private NavMeshObstacle navMeshObstacle;

        protected override void Awake()
        {
            base.Awake();
            navMeshObstacle = GetComponent<NavMeshObstacle>();
            // The animation is parented to this zone's parent rather than the zone itself, at that
            // parent's local origin, so hiding this object does not hide it.
            roadWorksAnimController = Instantiate(roadWorksAnimPrefab);
            roadWorksAnimController.transform.SetParent(transform.parent);
            roadWorksAnimController.transform.localPosition = Vector3.zero;
        }

        public override void Activate()
        {
	        navMeshObstacle.enabled = true;
	        isSolved = false;
            active = true;
            gameObject.SetActive (true);
        }

	    public void HideObstacle()
	    {
		    gameObject.SetActive (false);
	    }

	    protected override void OnCheckCollider(Collider collider)
        {
            if (isSolved) return;

            var carScript = collider.GetComponent<PlaymatCar>();
            if (CheckForRequiredCarName(collider, carScript))
            {

                if (bobActionButton)
                {
                    bobActionButton.Show();
                }

                if (indicatorHighlightImage)
                {
                    indicatorHighlightImage.Animate();
                }

                if (!isWaitingForBuildButton)
                {
                    // The car is recorded once per waiting cycle, when the listener is added.
                    TriggerObject = collider.gameObject;
                    isWaitingForBuildButton = true;
                    EventDispatcher.Instance.AddListener("StartObstacleRemoval", ObstacleBtnTouchHandler);
                }
            }
            else if (carScript != null && !isColliding && carScript.willTriggerZones && carScript.IsDragging)
            {
                string incorrectCar = carScript.carName.ToLower();
                HotSpotEvents.FireIncorrect(requiredCarName, incorrectCar);
            }
            CheckColliding(collider, carScript);
        }

	    public void DisableNavMeshObstacle()
	    {
		    navMeshObstacle.enabled = false;
	    }

	    public override void Deactivate()
        {
	        // For example, after Activate the first Deactivate hands this zone to the animation
	        // controller and plays the sound; active is then false, so the next call only hides
	        // the object.
	        if (active)
	        {
		        roadWorksAnimController.Activate(this);
				active = false;

				SFXObject soundObject = new SFXObject
			    {
				    Clip = removalSound
			    };

				SoundTriggerEventList.PlaySFX.Dispatch(soundObject);
	        }
	        else
	        {
		        HideObstacle();
	        }
        }
        
        private void ObstacleBtnTouchHandler(object obj)
        {
            // A payload that is not a boxed int yields null and is ignored, as is any id other
            // than ObstacleId.
            var id = obj as int?;
            if ( !id.HasValue || !isWaitingForBuildButton || id.Value != ObstacleId)
            {
                return;
            }
           
            isSolved = true;
            InvokeSolvedAction();
			Deactivate();
			EventDispatcher.Instance.RemoveListener("StartObstacleRemoval", ObstacleBtnTouchHandler);
			isWaitingForBuildButton = false;
        }

        protected override void OnTriggerExit(Collider collider)
        {
            // Any collider leaving, not only the matching car, ends the wait.
            isWaitingForBuildButton = false;
            base.OnTriggerExit(collider);
        }

        void OnDestroy ()
        {
            EventDispatcher.Instance.RemoveListener("StartObstacleRemoval",ObstacleBtnTouchHandler);
        }
    }
}
