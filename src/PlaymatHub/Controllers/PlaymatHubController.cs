using System;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// This is the starting point of the  We need these to object
    /// to coordinate scene loading and other such functionality.
    /// </summary>
    /// 
    [RequireComponent(typeof(PlaymatCarController))]
    [RequireComponent(typeof(PlaymatSceneManager))]
    [RequireComponent(typeof(PlaymatDataController))]
    public class PlaymatHubController : MonoBehaviour
    {
        /// <summary>
        /// Name of the scene.
        /// </summary>
        [SerializeField]
        private string nameOfScene = "Default";

        /// <summary>
        /// Set in Awake and read by PlaymatSceneManager and PlaymatDataController when loading and
        /// saving.
        /// </summary>
        public static string SceneName { get; private set; }

        /// <summary>
        /// On Awake, validate and gather components.
        /// </summary>
        private void Awake()
        {
            // Ensure scene has a name.
            if (!string.IsNullOrEmpty(nameOfScene))
            {
                // Must be set before SetDataController, which loads the file by this name.
                SceneName = nameOfScene;

                var controller = GetComponent<PlaymatDataController>();
                var sceneManager = GetComponent<PlaymatSceneManager>();
                sceneManager.SetDataController(controller);
            }
            else
            {
                // An empty name aborts Awake, so no scene data is loaded.
                throw new Exception("Hub Controller: Please enter scene name");
            }
        }

        /// <summary>
        /// On Start, play the voice over of the scene.
        /// </summary>
        private void Start()
        {
            // Start follows every Awake, so this plays after the data load was requested.
            var parameters = new VoiceOverObject
            {
                SoundEffectCategory = "game_start",
                Actor1Name = "all",
                Actor2Name = "bob"
            };

            SoundTriggerEventList.PlayVoiceOver.Dispatch(parameters);
        }
    }
}
