/*
 * Two-value choice between mouse and touch as the input source.
 */
using UnityEngine;
namespace Assets.Scripts.Core.Input {
    public enum InputMode {
        MOUSE,
        TOUCH
    }
}
