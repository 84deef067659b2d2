/*
 * Serves as the base for playmat zones that react to toy cars overlapping their trigger collider.
 * Enter and stay both route into OnCheckCollider, which compares the car's name with
 * requiredCarName case-insensitively. By default a match solves and deactivates the zone, and any
 * other car is reported as incorrect. isColliding marks that a zone-triggering car is inside, so
 * incorrect reports fire once per contact. Exit clears it and hides the button and highlight.
 * Subclasses supply Activate and Deactivate and may replace the overlap check.
 */
using System;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Objects.UI;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.Zones
{
    [RequireComponent(typeof(Collider))]
    public abstract class HotSpotZone : MonoBehaviour
    {
        public GameObject TriggerObject;
        [SerializeField]
        protected string requiredCarName;

        /// <summary>
        /// Raised through InvokeSolvedAction with the solved zone as its argument.
        /// </summary>
        public event Action<HotSpotZone> OnZoneSolved;

        protected IndicatorHighlight indicatorHighlightImage;
        protected BobActionButton bobActionButton;
        protected bool isColliding;
        protected bool isSolved;
        
        // Use this for initialization
        protected virtual void Awake()
        {
            // Passing true also finds the highlight and button when their objects start inactive.
            indicatorHighlightImage = GetComponentInChildren<IndicatorHighlight>(true);
            bobActionButton = GetComponentInChildren<BobActionButton>(true);
        }

        public abstract void Activate();
        public abstract void Deactivate();

        public string GetRequiredCarName()
        {
            // Car names are lowered before comparison, so requiredCarName is lowered too.
            return requiredCarName.ToLower();
        }

        protected virtual void OnCheckCollider(Collider collider)
        {
            var carScript = collider.GetComponent<PlaymatCar>();
            if (CheckForRequiredCarName(collider, carScript) && !isSolved)
            {
                // Recorded before SolveZone, so it is already set by the time OnZoneSolved is
                // raised.
                TriggerObject = collider.gameObject;
                SolveZone();
                InvokeSolvedAction();
            }
            else if (carScript != null && !isColliding && PlaymatCarController.CarWillTriggerZone(collider.gameObject))
            {
                string incorrectCar = carScript.carName.ToLower();
                HotSpotEvents.FireIncorrect(requiredCarName, incorrectCar);

                if (indicatorHighlightImage)
                {
                    indicatorHighlightImage.Animate();
                }
            }
            CheckColliding(collider, carScript);
        }

        protected void CheckColliding(Collider collider, PlaymatCar carScript)
        {
            if (carScript != null && PlaymatCarController.CarWillTriggerZone(collider.gameObject))
            {
                isColliding = true;
            }
        }

        /// <summary>
        /// Non-car colliders and cars rejected by CarWillTriggerZone never match; otherwise both
        /// names are lowered, so "Digger" matches a required "digger".
        /// </summary>
        protected bool CheckForRequiredCarName(Collider collider, PlaymatCar carScript)
        {
            if (carScript != null && PlaymatCarController.CarWillTriggerZone(collider.gameObject))
            {
                string carName = carScript.carName.ToLower();
                return carName == GetRequiredCarName();
            }
            return false;
        }

        /// <summary>
        /// Sets isSolved before deactivating, so later overlaps no longer take the solving branch.
        /// </summary>
        protected virtual void SolveZone()
        {
            isSolved = true;
            Deactivate();
        }

        protected void InvokeSolvedAction()
        {
            OnZoneSolved.SafeInvoke(this);
        }

        private void OnTriggerEnter(Collider collider)
        {
            OnCheckCollider(collider);
        }

        protected virtual void OnTriggerStay(Collider collider)
        {
            OnCheckCollider(collider);
        }

        protected virtual void OnTriggerExit(Collider collider)
        {
            var carScript = collider.GetComponent<PlaymatCar>();
            if (carScript != null && PlaymatCarController.CarWillTriggerZone(collider.gameObject))
            {
                isColliding = false;
                if (bobActionButton)
                {
                    bobActionButton.Hide();
                }
                if (indicatorHighlightImage)
                {
                   indicatorHighlightImage.StopAnimation();
                }
            }
        }
    }
}
