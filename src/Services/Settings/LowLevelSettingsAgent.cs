using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Services.Settings
{
    /// <summary>
    /// This class has all the methods needed to work with the local settings storages and nothing else. 
    /// </summary>
    public class LowLevelSettingsAgent : ILowLevelSettingsAgent
    {
        #region Fields

        private readonly Windows.Storage.ApplicationDataContainer _rootContainer;

        #endregion

        #region Constructor

        public LowLevelSettingsAgent()
        {
            // All paths are resolved relative to the app's local settings root, which the
            // application data API supplies for the current app.
            _rootContainer = Windows.Storage.ApplicationData.Current.LocalSettings;
        }

        #endregion

        #region ILowLevelSettingsAgent Methods


        /// <summary>
        /// This method sets a value inside a container in the local settings storage
        /// </summary>
        /// <param name="containerPath">The full path to the container (use / seperators for sub containers) {container/subContainer/</param>
        /// <param name="keyName">The name of the key</param>
        /// <param name="value">The value</param>
        public bool SetContainerValue(string containerPath, string keyName, object value)
        {
            bool success = false;

            try
            {
                // Writes create any missing containers. A null or whitespace path gives a null
                // container, and the access below then throws into the catch, so the method
                // returns false instead of writing to the root.
                Windows.Storage.ApplicationDataContainer currentContainer = this.GetContainerFromPath(containerPath, true);

                // The indexer assignment replaces the value of an existing key. Add is used only
                // for a new key.
                if (currentContainer.Values.ContainsKey(keyName))
                {
                    currentContainer.Values[keyName] = value;
                    success = true;
                }
                else
                {
                    currentContainer.Values.Add(keyName, value);
                    success = true;
                }
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }


        /// <summary>
        /// This method retrives a specific value from a specific container in the local settings storage
        /// </summary>
        /// <param name="containerPath">The full path to the container (use / seperators for sub containers) {container/subContainer/</param>
        /// <param name="keyName">The name of the key</param>
        public object GetContainerValue(string containerPath, string keyName)
        {
            object result = null;

            try
            {

                // Reads never create containers, so a missing path or key returns null. A caller
                // cannot tell a missing setting from one stored as null.
                Windows.Storage.ApplicationDataContainer currentContainer = this.GetContainerFromPath(containerPath, false);

                if (currentContainer != null && currentContainer.Values.ContainsKey(keyName))
                {
                    result = currentContainer.Values[keyName];
                }
            }
            catch (Exception)
            {
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }

            return result;
        }

        /// <summary>
        /// This method retrives all the values from a specific container in the local settings storage
        /// </summary>
        /// <param name="containerPath">The full path to the container (use / seperators for sub containers)</param>
        public IReadOnlyDictionary<string, object> GetContainerValues(string containerPath)
        {
            // The values are copied into a new dictionary, so the caller gets a snapshot that
            // later writes to the container do not change. The result is empty, never null, when
            // the path or the container is missing.
            Dictionary<string, object> settingValues = new Dictionary<string, object>();

            try
            {
                Windows.Storage.ApplicationDataContainer container = this.GetContainerFromPath(containerPath, false);
                if (container != null && container.Values != null && container.Values.Any())
                {
                    //Iterate on the container values and add them to the strayed dictionary
                    foreach (var key in container.Values)
                    {
                        settingValues.Add(key.Key, key.Value);
                    }
                }
            }
            catch (Exception)
            {
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }

            return settingValues;
        }



        /// <summary>
        /// This method retrives a list of all the sub containers for a specific container in the local settings storage
        /// If the passed container path is a sub sub container, this method will return only the names of the sub containers and not the paths. 
        /// </summary>
        /// <param name="containerPath">The full path to the container (use / seperators for sub containers)</param>
        public IEnumerable<string> GetSubContainers(string containerPath)
        {
            List<string> subContainerNames = new List<string>();
            try
            {
                Windows.Storage.ApplicationDataContainer container = this.GetContainerFromPath(containerPath, false);
                // Only the direct children's names are listed, not their full paths. To go deeper,
                // the caller must join a name onto containerPath with "/".
                if (container != null && container.Containers.Any())
                {
                    //Iterate on the sub containers and add their names to the list
                    foreach (var key in container.Containers)
                    {
                        subContainerNames.Add(key.Key);
                    }
                }
            }

            catch (Exception)
            {
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }
            return subContainerNames;
        }


        /// <summary>
        /// This method deletes a subContainer from a specific parent container
        /// </summary>
        /// <param name="parentContainerPath">The full path to the parent container (use / seperators for sub containers)</param>
        /// <param name="nameOfContainerToDelete">The name of the container to delete</param>
        public bool DeleteSubContainer(string parentContainerPath, string nameOfContainerToDelete)
        {
            bool result = false;

            try
            {
                Windows.Storage.ApplicationDataContainer parentContainer = this.GetContainerFromPath(parentContainerPath, false);

                // The method returns false when the parent is missing or has no sub-containers at
                // all. Otherwise it returns true once DeleteContainer returns without throwing.
                if (parentContainer != null && parentContainer.Containers != null && parentContainer.Containers.Any())
                {
                    //Delete the sub container from the parent container
                    parentContainer.DeleteContainer(nameOfContainerToDelete);
                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }

            return result;

        }

        /// <summary>
        /// This method deletes a value from a specific container by its keyname
        /// </summary>
        /// <param name="containerPath">The full path to the container (use / seperators for sub containers) {container/subContainer/</param>
        /// <param name="keyName">The name of the key</param>
        public bool DeleteContainerValue(string containerPath, string keyName)
        {
            bool result = false;

            try
            {
                Windows.Storage.ApplicationDataContainer currentContainer = this.GetContainerFromPath(containerPath, false);

                // The method returns false when the container or the key is missing, so it cannot
                // tell "already absent" from a failure.
                if (currentContainer != null && currentContainer.Values.ContainsKey(keyName))
                {
                    result = currentContainer.Values.Remove(keyName);
                }
            }
            catch (Exception)
            {
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }

            return result;
        }

        /// <summary>
        /// Resolves a slash-separated path one segment at a time from the local settings root. A
        /// null or whitespace path yields null rather than the root, so every caller must handle
        /// null. Empty segments are skipped, so "a//b/" resolves like "a/b", and a path of only
        /// slashes such as "/" resolves to the root itself. Any failure while walking also yields
        /// null.
        /// </summary>
        private Windows.Storage.ApplicationDataContainer GetContainerFromPath(string path, bool createIfDoesNotExist)
        {
            Windows.Storage.ApplicationDataContainer container = null;
            try
            {
                // An empty path and a whitespace path are both treated as "no container" rather
                // than as the root.
                if (path != null && !string.IsNullOrWhiteSpace(path))
                {
                    string[] containerTree = path.Split('/');

                    //Verify that there are containers to iterate on
                    if (containerTree.Any())
                    {
                        container = _rootContainer;
                        //Iterate on each container we found - this will take us from the root container
                        //via it's sub containers until we get to the desired container
                        foreach (var currentContainerName in containerTree)
                        {
                            //Ensure that there is indeed a container name before we try to evaluate it - any null/empty entries should be ignored
                            if (!string.IsNullOrWhiteSpace(currentContainerName))
                            {
                                if (createIfDoesNotExist)
                                {
                                    //Create the container unless it already exists
                                    container = container.CreateContainer(currentContainerName, Windows.Storage.ApplicationDataCreateDisposition.Always);
                                }
                                else
                                {
                                    //Open the container only if it already exists
                                    container = container.CreateContainer(currentContainerName, Windows.Storage.ApplicationDataCreateDisposition.Existing);
                                }
                            }


                        }
                    }
                }
            }
            catch (Exception)
            {
                container = null;
                // Supress exceptions so that the method doesn't crash just because it coulnd't find what it's looking for (Common scenario is reading a settings that doesn't exsist on first app run) 
            }
            return container;
        }



        #endregion



    }
}
