/*
 * Passes Unity's real touches through, filtered by finger id; a negative limit lets every touch
 * through.
 */
#pragma warning disable 1591
namespace Assets.Scripts.Core.Input
{
    using System.Collections.Generic;
    using UnityEngine;

    // Converts Unity events to useable input events
    public class TouchInput : IBaseInput
    {
        private List<Touch> touches;
        private int touchLimit;

        public void Initialize()
        {
            touches = new List<Touch>();
        }

        public void SetTouchLimit(int newTouchLimit)
        {
            touchLimit = newTouchLimit;
        }

        /// <summary>
        /// Returns the same list instance each time, refilled.
        /// </summary>
        public List<Touch> GetTouches()
        {
            GatherTouches();
            return touches;
        }

        private void GatherTouches()
        {
            touches.Clear();
            foreach (Touch touch in UnityEngine.Input.touches)
            {
                // With limit 2, ids 0 and 1 pass. The first touch with id 2 or more ends the loop,
                // so any touches after it in Unity's array are skipped.
                if (touch.fingerId < touchLimit || touchLimit < 0)
                {
                    touches.Add(touch);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
