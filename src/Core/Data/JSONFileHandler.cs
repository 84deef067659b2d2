#pragma warning disable 1591

namespace Assets.Scripts.Core.Data
{
    using Assets.Scripts.Core.Events;
    using Evdalor.DUCK.Singleton;
    using SimpleJSON;
    using System;
    using UnityEngine;

    //Extend this class to create a handler for custom types.
    //Ensure program has only one instance of class for safe operation
    public abstract class JSONFileHandler : MonoBehaviour
    {
        /// <summary>
        /// The whole parsed document is kept so subclasses can read data outside the objects array.
        /// </summary>
        protected SimpleJSON.JSONNode MainNode { get; private set; }

        /// <summary>
        /// Expected layout: root[rootNodeName]["objects"] is an array, and each entry carries a
        /// "type" string.
        /// </summary>
        public void ParseFile(string jsonString, string rootNodeName)
        {
            if (!string.IsNullOrEmpty(jsonString) && !string.IsNullOrEmpty(rootNodeName))
            {
                MainNode = JSON.Parse(jsonString);
                HandleObjects(MainNode[rootNodeName]["objects"].AsArray);
            }
            else
            {
                throw new Exception("JSON Parser: name or file is null");
            }
        }

        public void ParseFile(JSONNode jsonNode, string rootNodeName)
        {
            if (jsonNode != null)
            {
                // The node is written out as text and parsed again, so MainNode becomes a new tree
                // rather than the caller's node.
                ParseFile(jsonNode.ToString(), rootNodeName);
            }
        }

        // Read JSON file and pass each object to be handled
        private void HandleObjects(JSONArray objectsArray)
        {
            if (objectsArray != null)
            {
                for (int i = 0; i < objectsArray.Count; i++)
                {
                    JSONNode node = objectsArray[i];
                    HandleNode(node, node["type"].Value);
                }
            }

            // ParserEnd runs and SceneDataLoadFinished is sent even when the objects array is
            // missing.
            ParserEnd();
            GenericSingleton<EventDispatcher>.Instance.SendEvent("SceneDataLoadFinished");
        }

        public abstract void SaveToJSON();

        // Handles the creation of new instances based on type
        protected abstract void HandleNode(JSONNode node, string type);

        protected abstract void ParserEnd();
    }
}
