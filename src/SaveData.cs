/*
 * Manages save storage: choosing a storage device, reading or creating one SaveData record stored
 * as XML, writing it back, and deleting a file that fails to parse. Update must be polled until
 * FinishedLoading so the device selector can finish. It turns on game.SavingEnabled only when a
 * device was chosen, and that flag gates later loads and saves. Each container access blocks the
 * calling thread on its async wait handle. ClearSaveSettings drops the device so the selector runs
 * again.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    class SaveManager
    {
        GameManager game;

        string folderName = "Dozer's Gem Jam";
        string fileName = "save.dat";

        XmlSerializer serializer;

        StorageDevice device;

        IAsyncResult result;

        public PlayerIndex PlayerIndex;

        public bool FinishedLoading = false;
        /// <summary>
        /// True only after the selector has finished and returned a device.
        /// </summary>
        public bool HasDevice { get { if (FinishedLoading && device!=null) return true; else return false; } }
        #region Load and Create Save Data

        public SaveManager(GameManager game)
        {
            this.game = game;
            serializer = XmlSerializer.FromTypes(new[] { typeof(SaveData )})[0];
        }

        public void Update()
        {
            // The first call starts the selector and later calls poll it, and nothing happens
            // while a guide is open. If the player cancels, device stays null, loading still
            // counts as finished and saving remains off.
            if (!Guide.IsVisible && !FinishedLoading)
            {
                if (result == null)
                    result = StorageDevice.BeginShowSelector(null, null);
                else if (result.IsCompleted)
                {
                    device = StorageDevice.EndShowSelector(result);
                    FinishedLoading = true;
                    if (device != null)
                        game.SavingEnabled = true;
                }
            }
        }

        public SaveData CreateOrLoadSave()
        {
            // The SavingEnabled test comes first, so device is not touched when saving is off.
            // Otherwise defaults are returned: 15 score and star slots and both volumes at 70.
            if (game.SavingEnabled == true && device.IsConnected && SaveExists())
                return LoadSave();
            
            else
            {
                var ret = new SaveData();
                ret.scores = new int[15];
                ret.stars = new int[15];
                ret.sfxVolume = 70;
                ret.musicVolume = 70;
                
                return ret;
            }
        }

        bool SaveExists()
        {
            bool ReturnValue=false;

            // The connection is tested again after the blocking wait, since the device can be
            // removed during it. A failed open, a disconnect or an InvalidOperationException all
            // give false.
            if (device.IsConnected)
            {
                try
                {
                    IAsyncResult result =
                        device.BeginOpenContainer(folderName, null, null);
                    result.AsyncWaitHandle.WaitOne();
                    StorageContainer container;
                    if (device.IsConnected)
                    {
                        try
                        {
                            container = device.EndOpenContainer(result);
                        }
                        catch
                        {
                            return false;
                        }

                        ReturnValue = container.FileExists(fileName);
                    }
                    else
                        return false;
                    container.Dispose();
                    return ReturnValue;

                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
            else
                return false;
        }

        public SaveData LoadSave()
        {
            bool madeNewSaveData = false;
            SaveData ReturnSaveData;
            IAsyncResult result =
                device.BeginOpenContainer(folderName, null, null);
            // Blocks until the container opens. Unlike SaveExists, there is no check for a lost
            // connection here.
            result.AsyncWaitHandle.WaitOne();
            // Disposed on return, or when opening the file throws.
            using StorageContainer container = device.EndOpenContainer(result);
            Stream stream = container.OpenFile(fileName, FileMode.Open);
            try
            {
                // XmlSerializer reports bad or truncated content as InvalidOperationException,
                // which leads to fresh default data here.
                ReturnSaveData = (SaveData)serializer.Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("Making new save data!");
                madeNewSaveData = true;
                GuideSafetyWait(3000);
                ReturnSaveData = new SaveData();
                ReturnSaveData.scores = new int[15];
                ReturnSaveData.stars = new int[15];
                ReturnSaveData.sfxVolume = 70;
                ReturnSaveData.musicVolume = 70;
            }
            // The stream and container are closed before DeleteSave, which opens the same
            // container again.
            stream.Close();
            container.Dispose();
            if(madeNewSaveData)
                DeleteSave();
            return ReturnSaveData;
        }

        #endregion

        #region Saving

        internal void SaveData(SaveData data)
        {
            // The SavingEnabled test comes before device is touched, as in CreateOrLoadSave.
            if (game.SavingEnabled==true && !Guide.IsVisible && device.IsConnected)
            {
                try
                {
                    // The caller's object is overwritten from the game's current volumes and
                    // player progress, so the argument is also changed on return.
                    data.musicVolume = game.MusicVolume;
                    data.sfxVolume = game.SFXVolume;
                    data.stars = game.player.Stars;
                    data.scores = game.player.Scores;

                    // Open a storage container.
                    IAsyncResult result =
                        device.BeginOpenContainer(folderName, null, null);

                    // Wait for the WaitHandle to become signaled.
                    result.AsyncWaitHandle.WaitOne();

                    // Disposed on the way out of the try, also when the write fails.
                    using StorageContainer container =
                        device.EndOpenContainer(result);

                    // Create the file.
                    using (container.CreateFile(fileName)) ;


                    // Open the file.
                    using Stream stream = container.OpenFile(fileName,
                        FileMode.Open);

                    // Save data

                    serializer.Serialize(stream, data);

                    // Close the file.
                    stream.Close();

                    // Dispose the container, to commit changes.
                    container.Dispose();

                }
                catch
                {
                    // Any failure while opening or writing ends here. The handler plays a cue,
                    // waits up to 3000 ms for the guide, then shows an error box. The inner catch
                    // ignores a failure to show it.
                    game.PlayCue("Gem_Pickup");
                    GuideSafetyWait(3000);
                    try
                    {
                        if (!Guide.IsVisible)
                            Guide.BeginShowMessageBox(game.player.currentIndex, "Unable to Save", "Please ensure that the device is available and has at least 1MB of space.", new[] { "Continue" }, 0, MessageBoxIcon.Error, null, null);
                    }
                    catch
                    {
                    }

                }
            }
        }
        #endregion

        #region Deleting

        void DeleteSave()
        {
            IAsyncResult result =
                device.BeginOpenContainer(folderName, null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // The file is removed only if the device is still connected and the file exists, so
            // deleting a missing save does nothing.
            if (device.IsConnected && container.FileExists(fileName))
                container.DeleteFile(fileName);

            container.Dispose();
        }

        #endregion


        #region Support
        /// <summary>
        /// With result null again, the next Update call starts a new device selector.
        /// </summary>
        internal void ClearSaveSettings()
        {
            device = null;
            result = null;
            FinishedLoading = false;
            // Without a device nothing can be saved until one is chosen again.
            game.SavingEnabled = false;
        }

        /// <summary>
        /// Reads device directly, so call it only once HasDevice is true.
        /// </summary>
        public bool DeviceIsConnected { get { return device.IsConnected; } }

        /// <summary>
        /// Polls every 10 ms until the guide closes or maxDuration milliseconds pass; with 3000
        /// that is about 300 polls. The calling thread is blocked for the whole wait.
        /// </summary>
        public static void GuideSafetyWait(int maxDuration)
        {
            var now = DateTime.Now;
            while (Guide.IsVisible)
            {
                if ((DateTime.Now - now).TotalMilliseconds >= maxDuration) break;
                Thread.Sleep(10);
            }
        }
        #endregion
    }



    /// <summary>
    /// Public fields and a parameterless constructor are what XmlSerializer needs to round-trip
    /// this type. The arrays start out null, and SaveManager fills them with 15 slots each when it
    /// builds defaults.
    /// </summary>
    public class SaveData
    {
        public int [] scores;
        public int [] stars;
        public float musicVolume;
        public float sfxVolume;



        public SaveData()
        {
           
        }

    }
}
