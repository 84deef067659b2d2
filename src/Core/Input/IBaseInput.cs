/*
 * Contract for an input source that returns current touches, with a settable touch cap.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Core.Input {
    public interface IBaseInput   {
        void Initialize();
        void SetTouchLimit(int newTouchLimit);
        List<Touch> GetTouches();
    }
}
