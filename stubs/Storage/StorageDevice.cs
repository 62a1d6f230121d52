// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageDevice, which MonoGame lacks.
// The one device is a folder under the user's local application data; the selector picks it at once.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        static readonly StorageDevice TheDevice = new StorageDevice();

        string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames"); }
        }

        public bool IsConnected
        {
            get
            {
                Directory.CreateDirectory(Folder);
                return true;
            }
        }

        static IAsyncResult Complete<T>(T Value, AsyncCallback Callback, object State)
        {
            Task<T> Result = new Task<T>(S => Value, State);
            Result.RunSynchronously();
            if (Callback != null)
            {
                Callback(Result);
            }
            return Result;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex Player, AsyncCallback Callback, object State)
        {
            return Complete(TheDevice, Callback, State);
        }

        public static StorageDevice EndShowSelector(IAsyncResult Result)
        {
            return ((Task<StorageDevice>)Result).Result;
        }

        public IAsyncResult BeginOpenContainer(string DisplayName, AsyncCallback Callback, object State)
        {
            return Complete(new StorageContainer(Path.Combine(Folder, DisplayName)), Callback, State);
        }

        public StorageContainer EndOpenContainer(IAsyncResult Result)
        {
            return ((Task<StorageContainer>)Result).Result;
        }
    }
}
