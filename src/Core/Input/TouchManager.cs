#pragma warning disable 1591

namespace Assets.Scripts.Core.Input
{
    using Assets.Scripts.Core.Events;
    using Evdalor.DUCK.Singleton;
    using Evdalor.DUCK.Utils;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Singleton that polls the input each update. It sends TouchStart, TouchEnd, TouchMoved or
    /// TouchStationary with the Touch as payload.
    /// </summary>
    public class TouchManager : GenericSingleton<TouchManager>
    {
        //Current input being used to detect touches
        private IBaseInput currentInput;

        //Current input mode
        private readonly InputMode inputMode;

        //All touches currently making contact.
        private List<Touch> currentTouches;

        //The game will not fire touch events beyond the limit.
        private int touchLimit = 2;

        //Constructor to get the corret input and the first touches
        private TouchManager()
        {
            // Subscribing in the constructor means polling starts on the first access to Instance.
            GenericSingleton<MonoBehaviourService>.Instance.OnUpdate += ObserveTouches;

            currentTouches = new List<Touch>();

            // Determine input mode
            inputMode = InputMode.TOUCH;

            CreateInput();
        }

        public void SetTouchLimit(int limit)
        {
            // The input received the limit in CreateInput, so a later change is passed on to it.
            touchLimit = limit;
            currentInput.SetTouchLimit(limit);
        }

        public Touch GetTouch(int index)
        {
            // An out-of-range index gives a default Touch instead of throwing.
            return currentTouches.Count > index ? currentTouches[index] : new Touch();
        }

        // Figures out what type of event occurs for each touch and eventually sends it to event dispatcher
        private void ObserveTouches()
        {
            // The input reuses and clears its list, so this holds only the current frame's
            // touches.
            currentTouches = currentInput.GetTouches();

            foreach (Touch touch in currentTouches)
            {
                // Canceled touches send no event.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        SendTouchEvent(touch, "TouchStart");

                        break;
                    case TouchPhase.Ended:
                        SendTouchEvent(touch, "TouchEnd");
                        break;
                    case TouchPhase.Moved:
                        SendTouchEvent(touch, "TouchMoved");
                        break;
                    case TouchPhase.Stationary:
                        SendTouchEvent(touch, "TouchStationary");
                        break;
                }
            }
        }

        // Determined if touch or mouse emulation should be used and sets up the to be used input
        private void CreateInput()
        {
            switch (inputMode)
            {
                case InputMode.MOUSE:
                    currentInput = new MouseInput();
                    break;

                case InputMode.TOUCH:
                    currentInput = new TouchInput();
                    break;
            }

            // Initialize must run before SetTouchLimit, because MouseInput fills the lists that
            // Initialize creates.
            currentInput.Initialize();
            currentInput.SetTouchLimit(touchLimit);
        }

        private static void SendTouchEvent(Touch touch, string touchEventName)
        {
            GenericSingleton<EventDispatcher>.Instance.SendEvent(touchEventName, touch);
        }
    }
}
