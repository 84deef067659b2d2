/*
 * Builds artificial Touch values from mouse buttons, so code that reads touches works without a
 * touchscreen. Initialize must run before SetTouchLimit, which sizes the per-button lists, and
 * GetTouches rebuilds the shared touch list on each call from the current button states. Mouse
 * button i stands for finger i. Its TouchCreator lives across frames while the button is held, so
 * the deltas between frames can be measured.
 */
#pragma warning disable 1591

// Emulates touch events
// https://stackoverflow.com/questions/10571203/unity3d-generating-artificial-touches-for-multi-touch-emulation
namespace Assets.Scripts.Core.Input
{
    using System.Collections.Generic;
    using UnityEngine;

    public class MouseInput : IBaseInput
    {
        /// <summary>
        /// One slot per button, up to the limit; null means that button has no touch in progress.
        /// </summary>
        private List<TouchCreator> mouseTouches;
        private List<Vector2> lastTouchPositions;
        private List<Touch> touches;
        /// <summary>
        /// Stays 0 until SetTouchLimit runs, so GetTouches returns an empty list before then.
        /// </summary>
        private int touchLimit;

        public void Initialize()
        {
            mouseTouches = new List<TouchCreator>();
            touches = new List<Touch>();
            lastTouchPositions = new List<Vector2>();
        }

        /// <summary>
        /// Returns the same list instance on every call, cleared and refilled, so a list a caller
        /// keeps changes on the next call.
        /// </summary>
        public List<Touch> GetTouches()
        {
            DetectMouseInput();
            return touches;
        }

        public void SetTouchLimit(int newTouchLimit)
        {
            if (newTouchLimit > 0)
            {
                touchLimit = newTouchLimit;

                // Clearing drops any touch in progress, so a press already under way restarts. A
                // limit of 0 or less leaves everything unchanged.
                mouseTouches.Clear();
                lastTouchPositions.Clear();

                for (int i = 0; i < newTouchLimit; i++)
                {
                    mouseTouches.Add(null);
                    lastTouchPositions.Add(Vector2.zero);
                }
            }
        }

        private void DetectMouseInput()
        {
            touches.Clear();

            // Take the mouse position
            Vector2 mousePosition = new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);

            // Loop through each mouse button (left click, right click, middle click)
            for (int i = 0; i < touchLimit; i++)
            {
                TouchCreator fakeTouch = mouseTouches[i];

                if (fakeTouch == null)
                {
                    // A fresh creator starts from a default Touch, so the Began branch sets its
                    // first position with no stale value.
                    fakeTouch = new TouchCreator();
                }

                // Set current state of this fake touch
                if (UnityEngine.Input.GetMouseButtonDown(i))
                {
                    fakeTouch.UpdateTouch(TouchPhase.Began, mousePosition, i);
                    lastTouchPositions[i] = mousePosition;
                }
                else if (UnityEngine.Input.GetMouseButtonUp(i))
                {
                    // The creator is kept for this frame so the Ended touch is reported once; on
                    // the next frame the button is up and the slot becomes null.
                    fakeTouch.UpdateTouch(TouchPhase.Ended, mousePosition, i);
                }
                else if (UnityEngine.Input.GetMouseButton(i))
                {
                    // If finger has not been moved since the last update, move it to say it's stationary
                    if (mousePosition == lastTouchPositions[i])
                    {
                        // Example: at (200,100) last frame and at (200,100) now gives Stationary;
                        // moving to (205,100) gives Moved, with delta (5,0) worked out by the
                        // creator.
                        fakeTouch.UpdateTouch(TouchPhase.Stationary, mousePosition, i);
                    }
                    else
                    {
                        fakeTouch.UpdateTouch(TouchPhase.Moved, mousePosition, i);
                    }

                    lastTouchPositions[i] = mousePosition;
                }
                else
                {
                    fakeTouch = null;
                }

                mouseTouches[i] = fakeTouch;

                if (fakeTouch != null)
                {
                    touches.Add(fakeTouch.GetTouch());
                }
            }
        }
    }
}
