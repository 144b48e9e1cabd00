/*
 * Wraps one WinRT storage folder so that callers can read, write, append, delete and create items
 * in it by name, and can read its item properties. Each public method first checks that a folder
 * is set and otherwise returns a default result: an empty string, an empty dictionary, false or
 * null. The reading methods and the write and append methods all open a file by name, or take one
 * from the folder, and then pass it through a DataReader or DataWriter on the file's random-access
 * stream.
 */
namespace Common.Utilities.Wrappers.Storage
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Windows.Storage;
    using Windows.Storage.Streams;

    #endregion



    public sealed class StorageFolderWrapper : IStorageFolderWrapper
    {
        #region Variables

        /// <summary>
        /// Stays null only when the parameterless constructor was used, because the Context setter
        /// never stores null.
        /// </summary>
        private IStorageFolder _context;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an empty <see cref="StorageFolderWrapper"/> object.
        /// </summary>
        public StorageFolderWrapper()
        {
            
        }

        /// <summary>
        /// Initializes an instance of the <see cref="StorageFolderWrapper"/> class.
        /// </summary>
        /// <param name="context">The storage folder to wrap.</param>
        public StorageFolderWrapper(IStorageFolder context)
        {
            Context = context;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The <see cref="IStorageFolder"/> (this object wraps) to use inside this class.
        /// </summary>
        public IStorageFolder Context
        {
            get { return _context; }
            set
            {
                // A null assignment is ignored, so once a folder is set it cannot be cleared, only
                // replaced.
                if (value != null)
                {
                    _context = value;
                }
            }
        }

        #endregion

        #region Methods

        public async Task<string> GetFileContentsAsync(string fileName, FileAccessMode fileAccessMode)
        {
            string output = string.Empty;

            if (Context != null)
            {
                // GetFileAsync runs outside any try block, so a missing file or bad name throws to
                // the caller, while read failures inside the private overload come back as an
                // empty string.
                var file = await Context.GetFileAsync(fileName);
                output = await GetFileContentsAsync(file, fileAccessMode);
            }

            return output;
        }

        public async Task<IReadOnlyDictionary<string, string>> GetMultipleFileContentsAsync()
        {
            var output = new Dictionary<string, string>();

            // When no folder is set, files stays null and the method returns an empty dictionary.
            IReadOnlyList<StorageFile> files = Context != null ? await Context.GetFilesAsync() : null;

            if (files != null)
            {
                foreach (StorageFile file in files)
                {
                    try
                    {
                        // The private overload already turns read errors into an empty string, so
                        // an unreadable file still gets an entry, with empty contents.
                        string contents = await GetFileContentsAsync(file, FileAccessMode.Read);

                        try
                        {
                            // File names are the keys; if Add throws, that file is left out and
                            // the loop goes on with the rest.
                            output.Add(file.Name, contents);
                        }

                        catch (Exception)
                        {
                            
                        }
                    }

                    catch (Exception)
                    {
                        
                    }
                }
            }

            return output;
        }

        public async Task<bool> WriteFileContentsAsync(string fileName, string fileContents,
            CreationCollisionOption collisionOption, FileAccessMode fileAccessMode)
        {
            bool output = false;

            if (Context != null)
            {
                try
                {
                    // With CreationCollisionOption.ReplaceExisting the old file is replaced, while
                    // OpenIfExists reuses it; either way the Size reset below leaves only the new
                    // text.
                    StorageFile file = await Context.CreateFileAsync(fileName, collisionOption);
                    // Writing starts at position 0 and the stream is emptied first, so an existing
                    // file that is opened keeps no tail of its old text.
                    using (IRandomAccessStream randomAccessStream = await file.OpenAsync(fileAccessMode))
                    {
                        randomAccessStream.Size = 0;
                        using (DataWriter dataWriter = new DataWriter(randomAccessStream))
                        {
                            dataWriter.WriteString(fileContents);

                            // StoreAsync moves the buffered string into the stream, and FlushAsync
                            // then flushes the stream; the method reaches true only after both
                            // complete.
                            uint bytesWritten = await dataWriter.StoreAsync();

                            await dataWriter.FlushAsync();
                        }
                    }

                    output = true;
                }

                catch (Exception ex)
                {
                    // Any failure, from creating the file to flushing, leaves the result false,
                    // and the exception does not reach the caller.
                    output = false;

                    string exMessage = string.Format("Exception while writing to file {0}", fileName);
                }
            }

            return output;
        }

        public async Task<bool> AppendFileContentsAsync(string fileName, string content,
            CreationCollisionOption collisionOption, FileAccessMode fileAccessMode)
        {
            bool output = false;

            if (Context != null)
            {
                try
                {
                    // Appending to a file that was just replaced through ReplaceExisting starts at
                    // Size 0, so the result is the new content alone.
                    StorageFile file = await Context.CreateFileAsync(fileName, collisionOption);
                    using (IRandomAccessStream randomAccessStream = await file.OpenAsync(fileAccessMode))
                    {
                        // Set the output stream to be the end of the file
                        using (IOutputStream outputStream = randomAccessStream.GetOutputStreamAt(randomAccessStream.Size))
                        {
                            using (DataWriter dataWriter = new DataWriter(outputStream))
                            {
                                dataWriter.WriteString(content);

                                uint bytesWritten = await dataWriter.StoreAsync();

                                await dataWriter.FlushAsync();
                            }
                        }
                    }

                    // Reaching this line means the content was stored and flushed at the old end
                    // of the file.
                    output = true;
                }

                catch (Exception ex)
                {
                    output = false;

                    string exMessage = string.Format("Exception while writing to file {0}", fileName);
                }
            }

            return output;
        }

        /// <summary>
        /// Create a new folder with the specified desired name.
        /// </summary>
        /// <param name="desiredName">Desired name of the folder.</param>
        /// <param name="creationCollisionOption">How to act when there is a collision (name exists).</param>
        /// <returns>Task of type <see cref="IStorageFolderWrapper"/>.</returns>
        public async Task<IStorageFolderWrapper> CreateFolderAsync(string desiredName,
            CreationCollisionOption creationCollisionOption)
        {
            IStorageFolderWrapper output = null;

            if (Context != null)
            {
                // Unlike the file methods, folder creation has no try block, so a failing
                // CreateFolderAsync throws to the caller.
                StorageFolder newFolder = await Context.CreateFolderAsync(desiredName, creationCollisionOption);

                // The new folder gets its own wrapper, so later calls on it act inside the
                // subfolder.
                output = new StorageFolderWrapper(newFolder);
            }

            return output;
        }

        /// <summary>
        /// Permanently deletes the specified item, if it exists.
        /// </summary>
        /// <param name="name">The name of the item to delete.</param>
        /// <returns>Task of type <see cref="Boolean"/> representing if the deletion was a success.</returns>
        public async Task<bool> DeleteItemAsync(string name)
        {
            bool output = false;

            try
            {
                // This reads _context directly with no null check; an unset folder, a failing
                // lookup or a failing delete all end in the catch, leaving false.
                IStorageItem item = await _context.GetItemAsync(name);

                if (item != null)
                {
                    // PermanentDelete skips the recycle bin, so the item cannot be restored
                    // afterwards.
                    await item.DeleteAsync(StorageDeleteOption.PermanentDelete);

                    output = true;
                }
            }

            catch (Exception)
            {
                
            }

            return output;
        }

        private async Task<string> GetFileContentsAsync(IStorageFile file, FileAccessMode fileAccessMode)
        {
            string output = string.Empty;

            try
            {
                using (IRandomAccessStream stream = await file.OpenAsync(fileAccessMode))
                {
                    using (var dataReader = new DataReader(stream))
                    {
                        // The whole file is loaded in one call; count is the number of bytes
                        // actually loaded, for example 12 for a 12-byte file.
                        uint count = await dataReader.LoadAsync((uint)stream.Size);

                        // With the reader's default UTF-8 encoding, code units are bytes, so all
                        // 12 loaded bytes are decoded. An empty file and a failed read both give
                        // an empty string.
                        output = dataReader.ReadString(count);
                    }
                }
            }

            catch (Exception)
            {
                
            }

            return output;
        }

        #endregion



        #region IStorageItem

        /// <summary>
        /// These item properties read Context directly, so reading them before a folder is set
        /// throws.
        /// </summary>
        public FileAttributes Attributes
        {
            get { return Context.Attributes; }
        }

        public DateTimeOffset DateCreated
        {
            get { return Context.DateCreated; }
        }

        public string Name
        {
            // Name and Path come from the wrapped folder, so after Context is replaced they
            // describe the new folder.
            get { return Context.Name; }
        }

        public string Path
        {
            get { return Context.Path; }
        }

        #endregion
    }
}
