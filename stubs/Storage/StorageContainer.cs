// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageContainer, which MonoGame lacks:
// a subfolder of the StorageDevice stand-in's folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        readonly string Folder;

        internal StorageContainer(string Folder)
        {
            this.Folder = Folder;
            Directory.CreateDirectory(Folder);
        }

        public Stream CreateFile(string File)
        {
            return System.IO.File.Create(Path.Combine(Folder, File));
        }

        public Stream OpenFile(string File, FileMode Mode)
        {
            return System.IO.File.Open(Path.Combine(Folder, File), Mode);
        }

        public bool FileExists(string File)
        {
            return System.IO.File.Exists(Path.Combine(Folder, File));
        }

        public void Dispose()
        {
        }
    }
}
