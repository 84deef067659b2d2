/*
 * When the object wakes, plays every Animation under it backwards.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Scene
{
    using UnityEngine;

    public class PlayReverseTransition : MonoBehaviour
    {
        private void Awake()
        {
            Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
            foreach (Animation anim in animations)
            {
                // Speed -1 with time at the clip's length runs from the last frame to the first.
                // Each Animation needs a clip set.
                AnimationState state = anim[anim.clip.name];
                state.speed = -1;
                state.time = state.length;
                anim.Play();
            }
        }
    }
}
