using Assets.Scripts.Core.TouchableObjects;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using System.Collections.Generic;
using System.Linq;
using Evdalor.DUCK.Audio;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// A controller that changes music based on the car selected.
    /// </summary>
    public class PlaymatCarThemeMusicController : TouchableObjectObserver
    {
        // List of music tracks for the corresponding car.
        public PlaymatCarThemeMusic[] musicTracks;

        /// <summary>
        /// Played while no themed car is touched.
        /// </summary>
        public AudioClip originClip;

        // List of music clips that should be played.
        // When the list is empty, play the origin music.
        private List<AudioClip> musicList;

        /// <summary>
        /// Last clip sent. Choosing the same clip again does not re-dispatch to the BG channel.
        /// </summary>
        private AudioClip currentTrack;

        /// <summary>
        /// On setup, sets the observe list to NavMesh (For all cars) and creates a playable music clip list.
        /// </summary>
        public override void SetUp()
        {
            // Changing of music detects NavMesh touches.
            SetObserveList(new[] { "NavMesh" });
            // Runs from Start. Recreating the list drops any queued clips.
            musicList = new List<AudioClip>();
        }

        /// <summary>
        /// Handles the Touch Event, determining which music track to use and send out the event to change music.
        /// </summary>
        /// <param name="touchableType"></param>
        /// <param name="touchedObject"></param>
        /// <param name="wasTouched"></param>
        protected override void HandleTouchable(string touchableType, GameObject touchedObject, bool wasTouched)
        {
            var car = touchedObject.GetComponent<PlaymatCar>();

            if (car != null)
            {
                var clip = GetThemeMusic(car.carName);

                // Cars with no matching track leave the music unchanged.
                if (clip != null)
                {
                    if (wasTouched)
                    {
                        // Two cars sharing a clip add it twice. Remove drops one copy, so the
                        // track keeps playing until both cars are released.
                        musicList.Add(clip);
                    }
                    else
                    {
                        musicList.Remove(clip);
                    }

                    // The earliest clip still held wins. Touch A then B and A plays; release A and
                    // B plays.
                    SendAudioEvent(musicList.Count > 0 ? musicList[0] : originClip);
                }
            }
        }

        /// <summary>
        /// On start, set up the controller.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // base.Start runs before SetUp.
            SetUp();
        }

        /// <summary>
        /// Sends an audio event.
        /// </summary>
        /// <param name="clip">The next clip in line to play</param>
        private void SendAudioEvent(AudioClip clip)
        {
            if (currentTrack != clip)
            {
                currentTrack = clip;
                AudioEventList.ChangeAudio.Dispatch(new ChangeAudioParameters
                {
                    channel = "BG",
                    clip = clip
                });
            }
        }

        /// <summary>
        /// Gets the matching theme music based on the car name.
        /// </summary>
        /// <param name="carName">The name of the car as mentioned in its PlaymatCar script.</param>
        /// <returns>AudioClip clip for music</returns>
        private AudioClip GetThemeMusic(string carName)
        {
            // The first entry wins if names repeat. Returns null when no entry matches.
            return musicTracks.Where(themeMusic => themeMusic.carName == carName)
                .Select(themeMusic => themeMusic.clip).FirstOrDefault();
        }
    }
}
