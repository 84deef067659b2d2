#pragma warning disable 1591
namespace Scripts.Core.Helpers
{
    using Evdalor.DUCK.Singleton;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using FullSerializer;

    /// <summary>
    /// Singleton store of values grouped by runtime type, then by key. Only entries flagged
    /// saveToDisk are written to the file.
    /// </summary>
    public class DataStorageManager : GenericSingleton<DataStorageManager>
    {
        private fsSerializer serializer;

        //Hashmap for keeping track of all stored objects, grouped by type
        private Dictionary<Type, Dictionary<string, StorageObject>> typeDictionary;
        private string fileLocation;
        private bool autoSave;

        /********************************
        *     Constructors              *
        *********************************/

        private DataStorageManager()
        {
            typeDictionary = new Dictionary<Type, Dictionary<string, StorageObject>>();
            autoSave = true;
            serializer = new fsSerializer();
        }

        /********************************
        *        Save & Load Methods    *
        *********************************/

        //Enable and disable Auto save.
        public void DisableAutoSave()
        {
            autoSave = false;
        }

        public void EnableAutoSave()
        {
            autoSave = true;
        }

        /// <summary>
        ///     This function loads all the data in the specified file. This should be
        ///     called in the AppDelegate or at the start of the first scene.
        /// </summary>
        public void LoadFromDisk(string filePath)
        {
            // A set fileLocation marks the store as loaded. A second call only logs a warning,
            // even if it passes a different path.
            if (string.IsNullOrEmpty(fileLocation))
            {
                fileLocation = filePath;
                var savedObjects = LoadFromLocalDisk(fileLocation);

                foreach (KeyValuePair<string, object> pair in savedObjects)
                {
                    // Values read from the file are flagged for saving again, so the next save
                    // writes them back out.
                    UpdateStorage(pair.Key, pair.Value, true);
                }
            }
            else
            {
                Debug.LogWarning("Already Loaded from disk");
            }
        }

        /// <summary>
        ///     Returns the object of the specified type stored using the specified key,
        ///     or the default value if no such object exists.
        /// </summary>
        public T GetObject<T>(string key)
        {
            // Lookup uses typeof(T), but values are filed under their runtime type. A value stored
            // as a derived object is not found through its base type.
            if (!string.IsNullOrEmpty(key) && typeDictionary.ContainsKey(typeof(T)) && typeDictionary[typeof(T)].ContainsKey(key))
            {
                return (T)typeDictionary[typeof(T)][key].storedObject;
            }

            return default(T);
        }

        /// <summary>
        ///     This will store a indexed into a dictionary of that type. Types must be serializable for this this work.
        ///     toStore should not be NULL and the key should not be empty, otherwise it will be ignored.
        /// </summary>
        public void UpdateValue<T>(string key, T toStore, bool saveToDisk = false)
        {
            // An existing entry's flag is overwritten. Updating a saved key with saveToDisk false
            // stops it being written on later saves.
            UpdateStorage(key, toStore, saveToDisk);
            //Save to file, if autosave is enabled
            if (saveToDisk && autoSave)
            {
                // With auto save off, the value is still flagged, but it reaches the file only on
                // an explicit SaveToDisk call.
                SaveToDisk();
            }
        }

        /// <summary>
        ///     Determines whether this instance contains the object with the specified key.
        /// </summary>
        public bool ObjectExists<T>(string key)
        {
            return !string.IsNullOrEmpty(key) && typeDictionary.ContainsKey(typeof(T)) && typeDictionary[typeof(T)].ContainsKey(key);
        }

        /// <summary>
        ///     Removes the object of the specified type and with the specified key.
        /// </summary>
        public void RemoveObject<T>(string key)
        {
            if (ObjectExists<T>(key))
            {
                bool wasSaved = typeDictionary[typeof(T)][key].saveToDisk;
                typeDictionary[typeof(T)].Remove(key);

                //If source was saved to disk, let's update the file to reflect this
                if (wasSaved && autoSave)
                {
                    // Removing an entry that was never saved does not touch the file.
                    SaveToDisk();
                }
            }
        }

        /// <summary>
        ///     Clears the all objects.
        /// </summary>
        public void ClearAll()
        {
            typeDictionary.Clear();
            // This writes the file whatever the auto save setting is, so the file ends up holding
            // an empty map.
            SaveToDisk();
        }

        /// <summary>
        ///     Clears all objects of specified type.
        /// </summary>
        public void ClearAll<T>()
        {
            if (typeDictionary.ContainsKey(typeof(T)))
            {
                typeDictionary[typeof(T)].Clear();
                SaveToDisk();
            }
        }

        private void UpdateStorage<T>(string key, T toStore, bool saveToDisk)
        {
            // A null value or an empty key is ignored without any error.
            if (toStore != null && !string.IsNullOrEmpty(key))
            {
                // The runtime type is the key. For example, UpdateValue<object>(k, 5) files the
                // value under Int32, not under object.
                Type type = toStore.GetType();

                if (!typeDictionary.ContainsKey(type))
                {
                    typeDictionary[type] = new Dictionary<string, StorageObject>();
                }

                if (!typeDictionary[type].ContainsKey(key))
                {
                    typeDictionary[type][key] = new StorageObject(key, toStore, saveToDisk);
                }
                else
                {
                    typeDictionary[type][key].storedObject = toStore;
                    typeDictionary[type][key].saveToDisk = saveToDisk;
                }
            }
        }

        public void SaveToDisk()
        {
            // Nothing is written until LoadFromDisk has set the file location.
            if (serializer != null && !string.IsNullOrEmpty(fileLocation))
            {
                fsData data;
                var objectsToSaveDictionary = new Dictionary<string, object>();

                foreach (var objectsOfType in typeDictionary.Values)
                {
                    foreach (var pair in objectsOfType)
                    {
                        if (pair.Value.saveToDisk)
                        {
                            // The file holds one flat name-to-object map: a key saved under two types
                            // keeps the value filed under the later type. On load, each value is
                            // refiled under the type the serializer rebuilds for it.
                            objectsToSaveDictionary[pair.Value.name] = pair.Value.storedObject;
                        }
                    }
                }

                // A serializer failure or warning raises an exception at this point, before the file
                // is opened, so the file keeps what it held.
                serializer.TrySerialize(typeof(Dictionary<string, object>), objectsToSaveDictionary, out data).AssertSuccessWithoutWarnings();
                var streamWriter = new System.IO.StreamWriter(fileLocation);
                streamWriter.Write(data);
                streamWriter.Close();
            }
        }

        /// <summary>
        /// A missing or zero-length file gives an empty map, so a first run starts with nothing
        /// stored.
        /// </summary>
        private Dictionary<string, object> LoadFromLocalDisk(string fileLocation)
        {
            var loadedObjects = new Dictionary<string, object>();

            //Make sure file exists
            if (File.Exists(fileLocation))
            {
                using var streamReader = new System.IO.StreamReader(fileLocation);

                //Load the data
                //make sure we aren't reading nothing
                if (streamReader.BaseStream.Length != 0)
                {
                    object deserialized = null;
                    serializer.TryDeserialize(fsJsonParser.Parse(streamReader.ReadToEnd()), typeof(Dictionary<string, object>), ref deserialized).AssertSuccessWithoutWarnings();
                    loadedObjects = deserialized as Dictionary<string, object>;
                }

                streamReader.Close();
            }

            return loadedObjects;
        }
    }
}
