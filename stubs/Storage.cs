/*
 * Stand-in for the Xbox 360 console's storage devices (Microsoft.Xna.Framework.Storage). A small
 * working replacement: the one device is always connected, and a container is a real folder
 * under the user's local data folder (Environment.SpecialFolder.LocalApplicationData/<title>).
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the folder of the given title, creating it if it does not exist yet.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The full path of the container's folder.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Nothing to release: the files are written directly by the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
