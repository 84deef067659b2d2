/*
 * Casts rays from the main camera through a screen point, limited to 500 units and to one layer.
 * Floor hits return the world point and touchable hits return the hit transform. Layer ids and
 * masks are looked up by name once, when the class is first used.
 */
using UnityEngine;

namespace Assets.Scripts.Utils {
    public static class RaycastHelper {
        public const float MAX_CAST_RANGE = 500;

        /// <summary>
        /// NameToLayer returns -1 if no layer has this name.
        /// </summary>
        private static readonly int FLOOR_LAYER_ID = LayerMask.NameToLayer("RaycastFloor");
        /// <summary>
        /// One bit per layer, so layer 8 gives 1 &lt;&lt; 8 = 256.
        /// </summary>
        private static readonly int FLOOR_RAYCAST_MASK = 1 << FLOOR_LAYER_ID;

        private static readonly int TOUCHABLE_LAYER_ID = LayerMask.NameToLayer("Touchable");
        private static readonly int TOUCHABLE_RAYCAST_MASK = 1 << TOUCHABLE_LAYER_ID;

        public static int FloorLayerId {
            get { return FLOOR_LAYER_ID; }
        }

        public static int FloorRaycastMask {
            get { return FLOOR_RAYCAST_MASK; }
        }

        public static int TouchableLayerId {
            get { return TOUCHABLE_LAYER_ID; }
        }

        public static int TouchableRaycastMask {
            get { return TOUCHABLE_RAYCAST_MASK; }
        }

        public static Vector3 ScreenRayToFloor(Vector3 screenPoint) {
            // On a miss the hit is left at its default, so this returns Vector3.zero.
            return ScreenRaycast(screenPoint, FloorRaycastMask).point;
        }

        public static Transform ScreenRayToTouchable(Vector3 screenPoint) {
            // Returns null when nothing on the touchable layer is hit.
            return ScreenRaycast(screenPoint, TouchableRaycastMask).transform;
        }

        public static RaycastHit ScreenRaycast(Vector3 screenPoint, int mask) {
            // Needs a camera tagged MainCamera in the scene.
            var cameraRay = Camera.main.ScreenPointToRay(screenPoint);

            RaycastHit result;
            // The bool from Raycast is discarded, so callers see a miss only through the default
            // fields of the returned hit.
            Physics.Raycast(cameraRay, out result, MAX_CAST_RANGE, mask);

            return result;
        }
    }
}
