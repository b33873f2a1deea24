// Replacement for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have. The storage
// device is a folder: TALDEMEX_STORAGE when that environment variable is set, else "taldemex"
// under the user's local application data folder. A container is a subfolder of it, and its
// files are real files. As on the Xbox, choosing the device is Guide UI: the selector is a Guide
// message box offering the folder or Cancel. Deleting the folder is pulling the device out.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string folder;

        StorageDevice(string folder)
        {
            this.folder = folder;
        }

        static string DeviceFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("TALDEMEX_STORAGE");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "taldemex");
                return folder;
            }
        }

        /// <summary>
        /// True while the device's folder exists.
        /// </summary>
        public bool IsConnected { get { return Directory.Exists(folder); } }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Guide.BeginShowMessageBox("Select Storage Device", "Save games go to the folder " + DeviceFolder,
                new[] { DeviceFolder, "Cancel" }, 0, MessageBoxIcon.None, callback, state);
        }

        /// <summary>
        /// The device when its folder was chosen (the folder is created), or null on Cancel.
        /// </summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            if (Guide.EndShowMessageBox(result) != 0)
                return null;
            Directory.CreateDirectory(DeviceFolder);
            return new StorageDevice(DeviceFolder);
        }

        /// <summary>
        /// Complete at once, with its wait handle signalled.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            var opened = new TaskCompletionSource<string>(state);
            opened.SetResult(displayName);
            if (callback != null)
                callback(opened.Task);
            return opened.Task;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            if (!IsConnected)
                throw new InvalidOperationException("The storage device is not connected.");
            string containerFolder = Path.Combine(folder, ((Task<string>)result).Result);
            Directory.CreateDirectory(containerFolder);
            return new StorageContainer(containerFolder);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public void Dispose()
        {
        }
    }
}
