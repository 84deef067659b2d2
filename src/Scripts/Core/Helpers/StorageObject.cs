/*
 * One stored value, with its key and a flag that says whether saves to disk include it.
 */
#pragma warning disable 1591
namespace Scripts.Core.Helpers
{
    public class StorageObject
    {
        public string name;
        public object storedObject;
        public bool saveToDisk;

        public StorageObject(string objName, object toStore, bool save)
        {
            name = objName;
            storedObject = toStore;
            saveToDisk = save;
        }
    }
}
