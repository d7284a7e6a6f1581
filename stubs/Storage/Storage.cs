// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, the console's storage devices, which
// MonoGame lacks. The one device is a real folder on disk, "SavedGames" in the user's local data
// folder (~/.local/share, or $XDG_DATA_HOME); a container is a folder inside it, so what is saved
// there is there at the next start. The device counts as disconnected once its folder is gone.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string rootPath;

        StorageDevice(string rootPath)
        {
            this.rootPath = rootPath;
        }

        /// <summary>
        /// Makes the device's folder and gives the device, or null when the folder cannot be made.
        /// </summary>
        internal static StorageDevice Open()
        {
            string rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SavedGames");
            try
            {
                Directory.CreateDirectory(rootPath);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            return new StorageDevice(rootPath);
        }

        public bool IsConnected
        {
            get { return Directory.Exists(rootPath); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("The storage device is not connected.");
            }
            string path = System.IO.Path.Combine(rootPath, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A folder on the device. Files are written straight to disk, so disposing has nothing left to
    /// commit.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
