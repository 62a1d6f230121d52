using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

namespace BrideBex
{
    /// <summary>
    /// "Values", aka "variables" that will be saved from session to session.
    /// </summary>
    public class cPlayerSavedData
    {
        [XmlIgnoreAttribute]
        public StorageDevice Device;

        /// <summary>
        /// Amount of Tickets
        /// </summary>
        public int Tickets = 500;

        /// <summary>
        /// Creates a set of default save data.
        /// </summary>
        public cPlayerSavedData() { }

        /// <summary>
        /// Saves the save data, also called "Stored Data".
        /// </summary>
        /// <param name="Storage">The storage device that the current user has picked as their save place.</param>
        public void Save(StorageDevice Storage)
        {
            if (Storage == null)
                return;
            if (!Storage.IsConnected)
                return;

            StorageContainer Container = null;
            try
            {
                IAsyncResult Result = Storage.BeginOpenContainer("DALVORIX_Slots_1", null, null);
                Result.AsyncWaitHandle.WaitOne();
                Container = Storage.EndOpenContainer(Result);
            }
            catch
            {
                return;
            }


            try
            {
                Stream file = Container.CreateFile("DALVORIX_Slots_1");

                XmlSerializer StorageData = new XmlSerializer(typeof(cPlayerSavedData));
                StorageData.Serialize(file, this);
                

                file.Close();
                
            }
            catch (Exception E)
            {
                
                Container.Dispose();
                return;
            }

            try
            {
                Container.Dispose();
            }
            catch (Exception E)
            {
                
            }
        }

        /// <summary>
        /// Checks to see if a save file exists already. This is useful to check before trying to load.
        /// </summary>
        /// <param name="Storage">The storage device that the current user has picked as their save place.</param>
        /// <returns>True if the file exists, false if not.</returns>
        public static bool SaveFileExists(StorageDevice Storage)
        {
            StorageContainer Container = null;
            try
            {
                if (Storage == null)
                    return false;
                if (!Storage.IsConnected)
                    return false;

                try
                {
                    IAsyncResult Result = Storage.BeginOpenContainer("DALVORIX_Slots_1", null, null);
                    Result.AsyncWaitHandle.WaitOne();
                    Container = Storage.EndOpenContainer(Result);
                }
                catch
                {
                    return false;
                }
                if (Container.FileExists("DALVORIX_Slots_1"))
                {
                    
                    Container.Dispose();
                    return true;
                }
                else
                {
                    Container.Dispose();
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the save data from file.
        /// If a storage device is not available, or the file does not exist, it will return an object of default data.
        /// </summary>
        /// <param name="Storage">The storage device that the current user has picked as their save place.</param>
        /// <returns>Save data, or a default object of data</returns>
        public static cPlayerSavedData Load(StorageDevice Storage)
        {
            if (Storage == null) { return new cPlayerSavedData(); }
            if (!Storage.IsConnected) { return new cPlayerSavedData(); }
            if (!SaveFileExists(Storage)) { return new cPlayerSavedData(); }
            


            StorageContainer Container = null;

            try
            {
                IAsyncResult Result = Storage.BeginOpenContainer("DALVORIX_Slots_1", null, null);
                Result.AsyncWaitHandle.WaitOne();
                Container = Storage.EndOpenContainer(Result);
            }
            catch (Exception E)
            {
                
                return new cPlayerSavedData();
            }

            try
            {
                Stream file = Container.OpenFile("DALVORIX_Slots_1", FileMode.Open);

                XmlSerializer StorageData = new XmlSerializer(typeof(cPlayerSavedData));
                cPlayerSavedData Data = (cPlayerSavedData)StorageData.Deserialize(file);

                file.Close();
                Container.Dispose();

                Data.Device = Storage;
                return Data;
            }
            catch (Exception E)
            {
                
                return new cPlayerSavedData();
            }
        }
    }
}
