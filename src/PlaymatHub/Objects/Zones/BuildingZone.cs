/*
 * Lets a matching car unlock this zone, but the zone does not solve itself. While the right car
 * overlaps, the build button shows and the zone subscribes to the "StartBuild" event. Only a build
 * event for this zone's building solves it and raises OnZoneSolved. Trigger enter and stay both
 * run the overlap check, and exit clears the waiting state before the base class hides the button
 * and highlight.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.Zones
{
    [RequireComponent(typeof(Collider))]
    public class BuildingZone : HotSpotZone
    {
        /// <summary>
        /// Compared against the event payload in BuildBtnTouchHandler, so the zone only reacts to
        /// build events carrying this value.
        /// </summary>
        public BuildingZoneController.BuildingNames BuildingName { get; set; }
        public bool IsSolved { get { return isSolved; } }

        [SerializeField]
		private bool breakTouchOnSolve;
        /// <summary>
        /// Set when a matching car arrives and cleared when it leaves or by ResetBuildBtn;
        /// BuildBtnTouchHandler ignores events while it is false.
        /// </summary>
        private bool isWaitingForBuildButton;

        public override void Activate()
        {
	        base.gameObject.SetActive (true);
			isSolved = false;
	        bobActionButton.ResetCarIndicator ();
        }

	    public override void Deactivate()
	    {
		    base.gameObject.SetActive (false);
	    }

        public void ResetBuildBtn()
        {
            isWaitingForBuildButton = false;
            bobActionButton.Hide();
        }

        protected override void OnCheckCollider(Collider collider)
        {
            if (isSolved) return;

            var carScript = collider.GetComponent<PlaymatCar>();
            if (CheckForRequiredCarName(collider, carScript))
            {
                bobActionButton.Show();

                if (indicatorHighlightImage)
                {
                    indicatorHighlightImage.Animate();
                }

	            // Only the first overlap frame of a waiting cycle subscribes and stops the car;
	            // later stay frames just keep the button and highlight showing.
	            if ( !isWaitingForBuildButton )
	            {
		            isWaitingForBuildButton = true;
		            EventDispatcher.Instance.AddListener("StartBuild", BuildBtnTouchHandler);
		            if (breakTouchOnSolve && carScript != null)
		            {
			            carScript.BreakTouchAndStop();
		            }
	            }
            }
            else if (carScript != null && !isColliding && carScript.willTriggerZones && carScript.IsDragging)
            {
                string incorrectCar = carScript.carName.ToLower();
                HotSpotEvents.FireIncorrect(requiredCarName, incorrectCar);
            }
            CheckColliding(collider, carScript);
        }

	    protected override void OnTriggerExit(Collider collider)
	    {
		    OnCheckColliderExit(collider);
		    base.OnTriggerExit(collider);
	    }

	    protected override void OnTriggerStay(Collider collider)
	    {
		    OnCheckCollider(collider);
	    }

	    private void OnCheckColliderExit(Collider collider)
	    {
		    var carScript = collider.GetComponent<PlaymatCar>();
		    if (CheckForRequiredCarName(collider, carScript))
		    {
			    isWaitingForBuildButton = false;
		    }
	    }
		
	    private void BuildBtnTouchHandler(object name)
	    {
		    // The payload is unboxed as an int and converted to the enum, so senders must pass the
		    // building's numeric value.
		    var nameEnum = (BuildingZoneController.BuildingNames) (int)name;
		    if ( isSolved || !isWaitingForBuildButton || nameEnum != BuildingName)
		    {
			    return;
		    }
		    isSolved = true;
		    InvokeSolvedAction();
		    EventDispatcher.Instance.RemoveListener("StartBuild",BuildBtnTouchHandler);
	    }

	    void OnDestroy ()
	    {
		    EventDispatcher.Instance.RemoveListener("StartBuild",BuildBtnTouchHandler);
	    }
    }
}
