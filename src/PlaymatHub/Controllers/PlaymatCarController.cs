using System.Collections.Generic;
using System.Linq;
using Evdalor.DUCK.Singleton;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TouchableObjects;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using UnityEngine;


namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// Controller that handles all cars.
    /// </summary>
    public class PlaymatCarController : TouchableObjectObserver
    {
        // eventdispatcher instance.
        private static readonly EventDispatcher eventDispatcher = GenericSingleton<EventDispatcher>.Instance;

        // Sound source for all playmat cars horn sound.
        [SerializeField]
        private AudioSource hornAudioSource;

        // The number of cars controlld/selected currently.
        public static int CarsControlled
        {
            // Counts touch and release events. The list holds distinct objects, so this count can
            // differ from the list length when the same car is touched twice.
            get;
            private set;
        }

        // List of all cars controlled
        private static List<GameObject> carsControlledList;

        // List of cars that needs to trigger zones
        private static List<GameObject> zoneTriggerCarsList;

        // The car that was last selected and at rest.
        public static PlaymatCar LastCarSelected { get; set; }

        /// <summary>
        /// On awake, create car lists and set listeners.
        /// </summary>
        private void Awake()
        {
            // Static lists are recreated on each Awake, so a later instance replaces the lists of
            // an earlier one.
            carsControlledList = new List<GameObject>();
            zoneTriggerCarsList = new List<GameObject>();

            eventDispatcher.AddListener("PlaymatCarInitialised", OnCarInit);
        }

        /// <summary>
        /// When car is initialised, sets the car's horn source and adds the car to the zone trigger list if the car requires it.
        /// </summary>
        /// <param name="initialisedCarObject">The initialised car object.</param>
        private void OnCarInit(object initialisedCarObject)
        {
            // A direct cast throws for a payload of another type. Only a null payload reaches the
            // return below.
            var initialisedCar = (PlaymatCar)initialisedCarObject;
            
            if (initialisedCar == null)
            {
                return;
            }

            // All cars share one horn audio source.
            initialisedCar.CarHorn.horn2DAudioSource = hornAudioSource;

            // Only flagged cars are added. The list is emptied only when Awake recreates it.
            if (initialisedCar.willTriggerZones)
            {
                zoneTriggerCarsList.Add(initialisedCar.gameObject);
            }
        }

        /// <summary>
        /// Gets the delimited concat of the car names in all controlled cars
        /// </summary>
        /// <param name="delimiter">the delimiter</param>
        /// <returns>cargo|masheen|trogg</returns>
        public static string GetControlledCarNames(string delimiter = "|")
        {
            // Objects without a PlaymatCar are skipped. With no controlled cars the result is an
            // empty string; with two it looks like "cargo|masheen".
            return string.Join(delimiter, carsControlledList.Select(carObj => carObj.GetComponent<PlaymatCar>())
                                                            .Where(carScript => carScript != null)
                                                            .Select(carScript => carScript.carName)
                                                            .ToArray());
        }

        /// <summary>
        /// Determines whether the specified object will trigger zones.
        /// </summary>
        /// <param name="carGameObject">The car game object.</param>
        /// <returns>True or False</returns>
        public static bool CarWillTriggerZone(GameObject carGameObject)
        {
            // A null object or an empty list returns false without searching.
            if (carGameObject != null && zoneTriggerCarsList.Count > 0)
            {
                return zoneTriggerCarsList.Contains(carGameObject);
            }

            return false;
        }

        /// <summary>
        /// Is the object a controlled object.
        /// </summary>
        /// <param name="controlledObject">The controlled object.</param>
        /// <returns>True or False</returns>
        public static bool IsControlledObject(GameObject controlledObject)
        {
            return carsControlledList.Contains(controlledObject);
        }

        /// <summary>
        /// Sets up the controller.
        /// </summary>
        public override void SetUp()
        {
            // Resets the count but not the list.
            CarsControlled = 0;
        }


        /// <summary>
        /// Removes the listeners.
        /// </summary>
        public override void RemoveListeners()
        {
            base.RemoveListeners();
            eventDispatcher.RemoveListener("PlaymatCarInitialised", OnCarInit);

            CarsControlled = 0;
            // Count and list are cleared together, so the next scene starts with no controlled
            // cars.
            carsControlledList.Clear();
        }

        /// <summary>
        /// Handles car touch event
        /// </summary>
        /// <param name="touchableType"></param>
        /// <param name="touchedObject"></param>
        /// <param name="wasTouched"></param>
        protected override void HandleTouchable(string touchableType, GameObject touchedObject, bool wasTouched)
        {
            var car = touchedObject.GetComponent<PlaymatCar>();
            
            // Unity's bool conversion is also false for a destroyed component.
            if (car)
            {
                if (wasTouched)
                {
                    CarsControlled++;
                    // The guard keeps the list free of duplicates even when the count goes higher.
                    if (!carsControlledList.Contains(touchedObject))
                    {
                        carsControlledList.Add(touchedObject);
                    }
                }
                else
                {
                    CarsControlled--;
                    if (carsControlledList.Contains(touchedObject))
                    {
                        carsControlledList.Remove(touchedObject);
                    }
                }
            }
        }
    }
}
