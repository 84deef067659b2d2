/*
 * Lets a touch drag a NavMesh agent. While a finger holds the object, each move or stationary
 * report from that finger sets the agent's destination to the floor point under the finger.
 * Touching raises the agent's avoidance priority and shows a marker. Releasing restores both, can
 * stop the agent where it stands, and tells TouchEnd whether the finger lifted inside the screen
 * minus a 30-pixel margin. ToJSON describes the object's type, name, position and rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SimpleJSON;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Core.TouchableObjects.NavMesh
{
    [RequireComponent(typeof(UnityEngine.NavMeshAgent))]
    public class TouchableNavMeshObject : TouchableObject, IJSON
    {
        public const string TOUCHABLE_TYPE = "NavMesh";
        /// <summary>
        /// Inset from each screen edge for the bounds test. On a 1920x1080 screen the rect spans x
        /// 30 to 1890 and y 30 to 1050.
        /// </summary>
        public const float EDGE_MARGIN = 30f;

        [Tooltip("Priority will change on touch.")]
        [SerializeField]
        private int touchPriority;

        [SerializeField]
        [Tooltip("Stop on where it is on touch ended, rather than toward to the destination (last touch position).")]
        private bool stopOnTouchEnded;

        [SerializeField]
        protected Renderer markerRenderer;

        [SerializeField]
        protected Color markerColour;

        /// <summary>
        /// Read from the agent in Start, before any touch changes it, so TouchEnd can restore it.
        /// </summary>
        protected int startAvoidancePriority;

        /// <summary>
        /// Computed once in Awake from the screen size at that moment.
        /// </summary>
        private Rect screenBoundsRect;

        public override string TouchableType
        {
            get
            {
                return TOUCHABLE_TYPE;
            }
        }

        public bool IsDragging { get; private set; }

        protected UnityEngine.NavMeshAgent NavMeshAgent { get; private set; }

        public virtual JSONNode ToJSON()
        {
            // Starts from an empty object. Stripping "(Clone)" stores an instantiated
            // "Tree(Clone)" under the name "Tree".
            JSONNode baseInformation = JSON.Parse("{}");

            baseInformation["type"] = TOUCHABLE_TYPE;
            baseInformation["name"] = name.Replace("(Clone)", string.Empty);
            JSONHelper.JSONNodeAddVector3(transform.position, "position", baseInformation);
            JSONHelper.JSONNodeAddVector3(transform.rotation.eulerAngles, "rotation", baseInformation);

            return baseInformation;
        }

        protected override void Awake()
        {
            NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
            screenBoundsRect = new Rect(EDGE_MARGIN, EDGE_MARGIN, Screen.width - EDGE_MARGIN * 2, Screen.height - EDGE_MARGIN * 2);
        }

        protected override void Start()
        {
            base.Start();

            // Lets the agent recompute its route when the current path becomes invalid while it
            // follows a dragged destination.
            NavMeshAgent.autoRepath = true;

            startAvoidancePriority = NavMeshAgent.avoidancePriority;

            markerRenderer.material.color = markerColour;
            // The marker stays hidden until OnTouch shows it.
            markerRenderer.gameObject.SetActive(false);
        }

		public override void RemoveListeners()
		{
			base.RemoveListeners();

            EventDispatcher dispatcher = EventDispatcher.Instance;
            dispatcher.RemoveListener("TouchMoved", OnTouchMoved);
            // One handler serves both events, so a finger held still keeps refreshing the
            // destination.
            dispatcher.RemoveListener("TouchStationary", OnTouchMoved);
		}

        protected override void OnTouch()
        {
            IsDragging = true;

            EventDispatcher dispatcher = EventDispatcher.Instance;
            // Move listeners exist only while the object is held. TouchEnded and RemoveListeners
            // take them off again.
            dispatcher.AddListener("TouchMoved", OnTouchMoved);
            dispatcher.AddListener("TouchStationary", OnTouchMoved);

            // In Unity a lower avoidancePriority counts as more important. Other agents give way
            // only if touchPriority is lower than their own priority.
            NavMeshAgent.avoidancePriority = touchPriority;

            markerRenderer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hook that runs on release. isInBounds is false when the finger lifted within EDGE_MARGIN
        /// of a screen edge. Overrides should call this base method to restore the priority and
        /// hide the marker.
        /// </summary>
        protected virtual void TouchEnd(bool isInBounds)
        {
            NavMeshAgent.avoidancePriority = startAvoidancePriority;

            markerRenderer.gameObject.SetActive(false);
        }

        protected sealed override void TouchEnded(object parameters=null)
        {
            IsDragging = false;

            if (stopOnTouchEnded)
            {
                // ResetPath drops the destination and Warp snaps the agent to its current
                // position, so it halts instead of walking on to the last touch point.
                NavMeshAgent.ResetPath();
                NavMeshAgent.Warp(transform.position);
            }

            EventDispatcher dispatcher = EventDispatcher.Instance;
            dispatcher.RemoveListener("TouchMoved", OnTouchMoved);
            dispatcher.RemoveListener("TouchStationary", OnTouchMoved);

            // When the base class calls this, parameters is the ending Touch. A null value is
            // treated as in bounds.
            if (parameters != null)
            {
                TouchEnd(CheckIsInBounds((Touch) parameters));
            }
            else
            {
                TouchEnd(true);
            }
        }

        protected virtual void OnTouchMoved(object parameters)
        {
            Touch touch = (Touch) parameters;
            
            // Only the finger that grabbed the object steers it, and touches over UI elements are
            // ignored.
            if (touch.fingerId == TouchIndex && NavMeshAgent != null && !EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                NavMeshAgent.SetDestination(RaycastHelper.ScreenRayToFloor(touch.position));
            }
        }

        bool CheckIsInBounds(Touch touch)
        {
            return screenBoundsRect.Contains(touch.position);
        }
    }
}
