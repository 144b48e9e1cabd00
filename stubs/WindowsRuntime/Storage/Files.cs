// Stand-in for the Windows Runtime: Windows.Storage files and folders (over System.IO).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using IOPath = System.IO.Path;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1,
        OpenIfExists = 3
    }

    public enum FileAccessMode
    {
        Read = 0,
        ReadWrite = 1
    }

    public enum StorageDeleteOption
    {
        PermanentDelete = 1
    }

    [Flags]
    public enum FileAttributes
    {
        Normal = 0,
        ReadOnly = 1,
        Directory = 16
    }

    public interface IStorageItem
    {
        FileAttributes Attributes { get; }
        DateTimeOffset DateCreated { get; }
        string Name { get; }
        string Path { get; }
        Task DeleteAsync(StorageDeleteOption option);
    }

    public interface IStorageFile : IStorageItem
    {
        Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode);
    }

    public interface IStorageFolder : IStorageItem
    {
        Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options);
        Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options);
        Task<StorageFile> GetFileAsync(string name);
        Task<IReadOnlyList<StorageFile>> GetFilesAsync();
        Task<IStorageItem> GetItemAsync(string name);
    }

    public sealed class StorageFile : IStorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public string Name
        {
            get { return IOPath.GetFileName(Path); }
        }

        public FileAttributes Attributes
        {
            // Only the read-only flag is reported; Windows also reports flags such as Archive,
            // which this enum does not name.
            get { return new FileInfo(Path).IsReadOnly ? FileAttributes.ReadOnly : FileAttributes.Normal; }
        }

        public DateTimeOffset DateCreated
        {
            get { return StorageFolder.CreationTime(Path); }
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            if (!File.Exists(Path))
            {
                throw new FileNotFoundException("The file does not exist.", Path);
            }
            return Task.FromResult<IRandomAccessStream>(
                new FileRandomAccessStream(Path, accessMode == FileAccessMode.ReadWrite, 0));
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            // The option is ignored and the file is removed outright.
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }

    public sealed class StorageFolder : IStorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = IOPath.TrimEndingDirectorySeparator(IOPath.GetFullPath(path));
        }

        public string Path { get; private set; }

        public string Name
        {
            get { return IOPath.GetFileName(Path); }
        }

        public FileAttributes Attributes
        {
            get { return FileAttributes.Directory; }
        }

        public DateTimeOffset DateCreated
        {
            get { return CreationTime(Path); }
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string path = PathOf(desiredName);
            // Any option other than ReplaceExisting opens an existing file. Windows throws on
            // FailIfExists and picks a new name on GenerateUniqueName, two values this enum leaves
            // out.
            if (File.Exists(path) && options == CreationCollisionOption.ReplaceExisting)
            {
                File.Delete(path);
            }
            Directory.CreateDirectory(IOPath.GetDirectoryName(path));
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, Array.Empty<byte>());
            }
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            string path = PathOf(desiredName);
            if (Directory.Exists(path) && options == CreationCollisionOption.ReplaceExisting)
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult(new StorageFolder(path));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = PathOf(name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The file does not exist.", path);
            }
            return Task.FromResult(new StorageFile(path));
        }

        public Task<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            IReadOnlyList<StorageFile> files = Directory.GetFiles(Path).Order()
                .Select(path => new StorageFile(path)).ToList();
            return Task.FromResult(files);
        }

        public Task<IStorageItem> GetItemAsync(string name)
        {
            string path = PathOf(name);
            if (File.Exists(path))
            {
                return Task.FromResult<IStorageItem>(new StorageFile(path));
            }
            if (Directory.Exists(path))
            {
                return Task.FromResult<IStorageItem>(new StorageFolder(path));
            }
            throw new FileNotFoundException("The item does not exist.", path);
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }

        internal static DateTimeOffset CreationTime(string path)
        {
            DateTime created = File.GetCreationTime(path);
            return created > DateTime.FromFileTime(0) ? created : File.GetLastWriteTime(path);
        }

        /// <summary>A name may be a relative path with backslashes.</summary>
        private string PathOf(string name)
        {
            return IOPath.Combine(Path, name.Replace('\\', IOPath.DirectorySeparatorChar));
        }
    }
}
