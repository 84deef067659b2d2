/*
 * Contract for objects that turn themselves into a SimpleJSON node.
 */
using UnityEngine;
using SimpleJSON;

namespace Assets.Scripts.Core.Data {
    public interface IJSON   {
        JSONNode ToJSON();
    }
}
