/*
 * Declares text-file access within one folder built on Windows.Storage types: read, write or
 * append a file by name, read several files at once into a read-only dictionary, create a
 * subfolder returned as another wrapper, and delete an item by name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;

namespace Common.Utilities.Wrappers.Storage
{
    /// <summary>
    /// Text files in one folder. The access mode may be left out: Read for reading, ReadWrite for
    /// writing.
    /// </summary>
    public interface IStorageFolderWrapper
    {
        string Name { get; }
        string Path { get; }
        FileAttributes Attributes { get; }
        DateTimeOffset DateCreated { get; }

        Task<string> GetFileContentsAsync(string fileName, FileAccessMode fileAccessMode = FileAccessMode.Read);
        Task<IReadOnlyDictionary<string, string>> GetMultipleFileContentsAsync();
        Task<bool> WriteFileContentsAsync(string fileName, string fileContents, CreationCollisionOption collisionOption, FileAccessMode fileAccessMode = FileAccessMode.ReadWrite);
        /// <summary>
        /// Unlike writing, appending has no default access mode, so every caller must pass one.
        /// </summary>
        Task<bool> AppendFileContentsAsync(string fileName, string content, CreationCollisionOption collisionOption, FileAccessMode fileAccessMode);
        Task<IStorageFolderWrapper> CreateFolderAsync(string desiredName, CreationCollisionOption creationCollisionOption);
        Task<bool> DeleteItemAsync(string name);
    }
}
