using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using global::Scripts.Core.Helpers;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// This Concrete class handles the parsing of the JSON files for the playmat game.
    /// It also handles the deseralising of those JSON files into objects with the correct transform.
    /// </summary>
    public class PlaymatDataController : JSONFileHandler
    {
        /// <summary>
        /// Stored shape: {"scene_data": {"objects": [ ... ]}}.
        /// </summary>
        private const string ROOT_NODE_NAME = "scene_data";
        private const string JSON_TAG = "Saveable";

        public TextAsset jsonFile;
        private string sceneName;

        public void LoadFile(string scene_name)
        {
            sceneName = scene_name;
            // Stored data takes precedence over the bundled TextAsset. If neither exists, nothing
            // is loaded. SaveToJSON stores a JSONClass, and the storage files values by their type.
            JSONNode jsonNode = GenericSingleton<DataStorageManager>.Instance.GetObject<JSONClass>(sceneName);

            if (jsonNode == null && jsonFile != null)
            {
                ParseFile(jsonFile.text, ROOT_NODE_NAME);
            }
            else if (jsonNode != null)
            {
                ParseFile(jsonNode, ROOT_NODE_NAME);
            }
        }

        /// <summary>
        /// On Save Request, any object with JSON_TAG will be saved as a JSONNode into a JSON file.
        /// To be saved in the data storage.
        /// </summary>
        public override void SaveToJSON()
        {
            // Only objects tagged Saveable are written.
            var saveableObjects = GameObject.FindGameObjectsWithTag(JSON_TAG);
            var data = JSON.Parse("{}");
            var objectList = data[ROOT_NODE_NAME]["objects"].AsArray;

            for (var i = 0; i < saveableObjects.Length; i++)
            {
                var node = saveableObjects[i].GetComponent<IJSON>();
                if (node != null)
                {
                    objectList[i] = node.ToJSON();
                }
            }
            // Assigned back so the array is attached under the root even when it was created on
            // first access.
            data[ROOT_NODE_NAME]["objects"] = objectList;

            // Saved under the same scene name that LoadFile reads back. sceneName is set only by
            // LoadFile, so saving depends on a prior load.
            GenericSingleton<DataStorageManager>.Instance.UpdateValue(sceneName, data);
            // Sent only after storage has been updated.
            GenericSingleton<EventDispatcher>.Instance.SendEvent("SceneDataSaveFinished", null);
        }

        /// <summary>
        /// On Parsing completion, do nothing.
        /// </summary>
        protected override void ParserEnd()
        {
            return;
        }

        /// <summary>
        /// For each JSONNode in the Root Node, create a new game object based on the given information.
        /// </summary>
        /// <param name="node">JSON Node</param>
        /// <param name="type">Resource folder of the node's type</param>
        protected override void HandleNode(JSONNode node, string type)
        {
            // type names a Resources subfolder. For example, type "Cars" with name "Truck" loads
            // Resources/Cars/Truck.
            CreateGameObject(node, type + "/");
        }

        /// <summary>
        /// Instantiate a game object in the scene, with a given rotation and position.
        /// </summary>
        /// <param name="node">json data of the object to be created</param>
        private static void CreateGameObject(JSONNode node, string resourcesLocation)
        {
            var resourceObject = Resources.Load<GameObject>(resourcesLocation + node["name"].Value);

            // A missing prefab is skipped silently, and the remaining nodes are still created.
            if (resourceObject == null)
            {
                return;
            }

            var nodePosition = node["position"];
            var nodeRotation = node["rotation"];

            var position = JSONHelper.JSONNodeToVector3(nodePosition);
            // Rotation is stored as Euler angles in degrees.
            var rotation = Quaternion.Euler(JSONHelper.JSONNodeToVector3(nodeRotation));

            Instantiate(resourceObject, position, rotation);
        }
    }
}
