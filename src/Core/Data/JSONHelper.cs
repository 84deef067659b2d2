/*
 * Converts between Unity Vector3 values and JSON nodes that hold x, y and z members. A null node
 * reads as Vector3.zero.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Data
{
    using SimpleJSON;
    using UnityEngine;

    //Helper class for accessing common types from nodes
    public class JSONHelper
    {
        public static Vector3 JSONNodeToVector3(JSONNode node)
        {
            var newVector = Vector3.zero;

            if (node != null)
            {
                newVector.x = node["x"].AsFloat;
                newVector.y = node["y"].AsFloat;
                newVector.z = node["z"].AsFloat;
            }

            return newVector;
        }

        /// <summary>
        /// Writes under node[valueName], so a valueName of "pos" yields
        /// {"pos":{"x":..,"y":..,"z":..}}. To read it back, pass node["pos"], not node, to
        /// JSONNodeToVector3.
        /// </summary>
        public static void JSONNodeAddVector3(Vector3 vector, string valueName, JSONNode node)
        {
            node[valueName]["x"].AsFloat = vector.x;
            node[valueName]["y"].AsFloat = vector.y;
            node[valueName]["z"].AsFloat = vector.z;
        }
    }
}
