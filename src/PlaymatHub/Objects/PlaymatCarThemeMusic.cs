using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    /// <summary>
    /// A Data Structure for car theme music.
    /// </summary>
    [System.Serializable]
    public class PlaymatCarThemeMusic
    {
        /// <summary>
        /// Matched against PlaymatCar.carName by exact, case-sensitive string equality.
        /// </summary>
        public string carName;
        public AudioClip clip;
    }
}
