/*
 * Each frame after Update, projects the tracked object's position plus offset3d through the main
 * camera and moves this RectTransform to that point in canvas units.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    // Handles positioning for UI elements that need to follow around an in world point
    [RequireComponent(typeof(RectTransform))]
    public class WorldObjectFollowingUiComponent : MonoBehaviour {
        [SerializeField] private GameObject objectToTrack;
        [SerializeField] private Canvas containingCanvas;
        [SerializeField] private Vector3 offset3d;

        private RectTransform uiElement;
        private RectTransform canvasRect;

        private void Start() {
            uiElement = GetComponent<RectTransform>();
            canvasRect = containingCanvas.GetComponent<RectTransform>();
        }

        private void LateUpdate() {
            var viewportPosition = Camera.main.WorldToViewportPoint(objectToTrack.transform.position + offset3d);
            // Viewport coordinates run from 0 to 1, so this scales by the canvas size and shifts
            // to a center origin; with width 1920 and viewport x 0.75 this gives 1440 - 960 = 480.
            var canvasRelativePosition = new Vector2(viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
            uiElement.anchoredPosition = canvasRelativePosition;
        }
    }
}
