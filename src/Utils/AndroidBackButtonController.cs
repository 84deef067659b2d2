/*
 * Keeps a stack of back-button handlers that other code registers and removes through dispatcher
 * events. When Escape is released (Unity reports the Android back key as Escape), the newest
 * handler runs, or a quit popup appears if the stack is empty. Key presses are ignored while a
 * Chartboost view is showing, and after a scene starts loading until another handler is added.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Objects.UI;
using Evdalor.DUCK.Singleton;
using Evdalor.DUCK.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class AndroidBackButtonController : MonoBehaviour
    {
        private readonly EventDispatcher eventDispatcher = GenericSingleton<EventDispatcher>.Instance;
        public QuitPopup quitPopupPrefab;

        /// <summary>
        /// Only the last entry is ever invoked or removed, so this list behaves as a stack.
        /// </summary>
        private List<Action> backButtonActionStack;
        private bool isBackButtonActive;

        private void Start()
        {
            isBackButtonActive = true;
            backButtonActionStack = new List<Action>();

            eventDispatcher.AddListener("AddAndroidBackAction", AddAction);
            eventDispatcher.AddListener("RemoveAndroidBackAction", RemoveAction);
            eventDispatcher.AddListener("StartLoadingScene", DisableAndroidBackButton);
        }

        private void DisableAndroidBackButton(object obj)
        {
            // Stays false until the next AddAndroidBackAction event turns it back on.
            isBackButtonActive = false;
        }

        private void AddAction(object obj)
        {
            isBackButtonActive = true;

            // The event payload must be an Action, or this cast throws InvalidCastException.
            var action = (Action)obj;
            backButtonActionStack.Add(action);
            Debug.Log("AddAction CurrentBackBtnAction = " + action.Method);
        }

        private void RemoveAction(object obj)
        {
            // Ignores the payload and pops the top entry, not a specific action.
            RemoveCurrentAction();
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape) && !ChartboostSDK.Chartboost.isAnyViewVisible() && isBackButtonActive)
            {
                if (backButtonActionStack.Count == 0)
                {
                    // With no registered handlers, each back press creates another quit popup
                    // instance.
                    Instantiate(quitPopupPrefab);
                }
                else
                {
                    Action currentBackBtnAction = backButtonActionStack.Last();
                    // The handler stays on the stack after running, so removing it takes a
                    // separate RemoveAndroidBackAction event.
                    currentBackBtnAction.SafeInvoke();
                }
            }
        }

        private void RemoveCurrentAction()
        {
            // On an empty stack this does nothing.
            if (backButtonActionStack.Count > 0)
            {
                backButtonActionStack.RemoveAt(backButtonActionStack.Count - 1);
            }
        }
    }
}
