/*
 * Declares container-based settings storage: writing, reading and deleting one value by key name,
 * reading all values of a container as a read-only dictionary, and listing or deleting its
 * sub-containers.
 */
using System.Collections.Generic;

namespace Common.Services.Settings
{
    /// <summary>
    /// Values in nested settings containers, named by slash-separated paths.
    /// </summary>
    public interface ILowLevelSettingsAgent
    {
        bool SetContainerValue(string containerPath, string keyName, object value);
        object GetContainerValue(string containerPath, string keyName);
        IReadOnlyDictionary<string, object> GetContainerValues(string containerPath);
        IEnumerable<string> GetSubContainers(string containerPath);
        bool DeleteSubContainer(string parentContainerPath, string nameOfContainerToDelete);
        bool DeleteContainerValue(string containerPath, string keyName);
    }
}
