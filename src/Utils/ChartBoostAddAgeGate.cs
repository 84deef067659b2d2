/*
 * Makes Chartboost pause ad clicks for confirmation. Each pause creates a parent gate, and the
 * gate's result is passed back to Chartboost through didPassAgeGate, which lets the click continue
 * or not.
 */
using System;
using Assets.Scripts.PlaymatHub.UI;
using ChartboostSDK;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class ChartBoostAddAgeGate : MonoBehaviour
    {
        [SerializeField] private ParentGate parentGatePrefab;
        private Action createParentGate;
        private ParentGate activeParentGate;

        private void Start()
        {
            Chartboost.setShouldPauseClickForConfirmation(true);

            // Kept in a field so OnDestroy removes the same delegate that was added here.
            createParentGate = CreateParentGate;
            Chartboost.didPauseClickForConfirmation += createParentGate;
        }

        public void ParentGateSuccess()
        {
            Chartboost.didPassAgeGate(true);
        }

        public void ParentGateFail()
        {
            Chartboost.didPassAgeGate(false);
        }

        private void CreateParentGate()
        {
            // A new gate is created for every paused click, and the field holds only the most
            // recent one.
            activeParentGate = Instantiate(parentGatePrefab);
            // Passes both result methods to the gate so its outcome reaches Chartboost.
            activeParentGate.Show(ParentGateSuccess, ParentGateFail);
        }

        private void OnDestroy()
        {
            Chartboost.didPauseClickForConfirmation -= createParentGate;
        }
    }
}
