/*
 * Saves and loads one SaveGame object as XML in a storage container on the chosen XNA storage
 * device, and does nothing in trial mode. SaveGame and LoadGame use an already connected device
 * directly. Otherwise they open the device selector asynchronously and continue in the matching
 * callback, which keeps the chosen device in App.m_StorageDevice for later calls. Saving calls
 * m_SaveGame.Update before serializing, and loading replaces m_SaveGame with the deserialized
 * object and calls Restore. Results are reported through flags on Program.m_App, not return
 * values.
 */
using System;
namespace AppNamespace
{
public class LoadSaveManager
    {
        public Microsoft.Xna.Framework.Vector2 m_Checkpoint;
		public float m_CheckpointDisplayTime;

        public Enemy[] m_Enemy;
        public int m_CurrentFly;
        public Trigger[] m_Trigger;
        public SaveGame m_SaveGame;

        public LoadSaveManager()
        {
            // Created up front so a save made before any load still has an object to serialize.
            m_SaveGame = new SaveGame();
        }

        public void Update()
        {

        }

        
        public void SaveGame()
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                return;
            }

            if (App.m_StorageDevice != null && App.m_StorageDevice.IsConnected)
            {
                // A null result tells the callback to skip EndShowStorageDeviceSelector and keep
                // the current device.
                SaveGameCallback(null);
            }
            else
            {
                // The chosen device arrives later in SaveGameCallback; no state object is passed.
                Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(
                new AsyncCallback(this.SaveGameCallback), null);
            }
           
        }

        private void SaveGameCallback(IAsyncResult result)
        {
            // The result is null when the callback is called directly, so the stored device is
            // replaced only after the selector has finished.
            if (result != null && result.IsCompleted)
            {
                App.m_StorageDevice =
                    Microsoft.Xna.Framework.GamerServices.Guide.EndShowStorageDeviceSelector(result);
            }

            // If no usable device results, for example when the selector was cancelled, nothing is
            // written and no error flag is set.
            if (App.m_StorageDevice != null && App.m_StorageDevice.IsConnected)
            {
                // Both flags are cleared first so that a result from an earlier attempt does not
                // persist.
                Program.m_App.m_SaveError = false;
                Program.m_App.m_SaveErrorNoSpace = false;
                try
                {
                    long freeSpace = App.m_StorageDevice.FreeSpace;
                    // At least 65536 bytes must be free; otherwise only m_SaveErrorNoSpace is set
                    // and the container is never opened.
                    if (freeSpace < 65536)
                    {
                        //not enough space
                        Program.m_App.m_SaveErrorNoSpace = true;
                        return;
                    }
                    using (Microsoft.Xna.Framework.Storage.StorageContainer container =
                        App.m_StorageDevice.OpenContainer("Avatar Squadron"))
                    {
                        string filename = System.IO.Path.Combine(container.Path, "gamesave.xml");

                        // File.Create replaces any earlier gamesave.xml in the container.
                        using (System.IO.FileStream stream = System.IO.File.Create(filename))
                        {
                              // Update runs just before serialization so the written object
                              // reflects the current state.
                              m_SaveGame.Update();
                               System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveGame));
                               serializer.Serialize(stream, m_SaveGame);
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any exception during the space check, container access or serialization sets
                    // this flag.
                    Program.m_App.m_SaveError = true;
                }
            }
        }

        /// <summary>
        /// Performs the same write as SaveGameCallback, but without the free-space check, the
        /// device check or exception handling, so failures propagate to the caller.
        /// </summary>
        private void saveFunction()
        {
            using (Microsoft.Xna.Framework.Storage.StorageContainer container =
                App.m_StorageDevice.OpenContainer("Avatar Squadron"))
            {
                string filename = System.IO.Path.Combine(container.Path, "gamesave.xml");

                using (System.IO.FileStream stream = System.IO.File.Create(filename))
                {
                    m_SaveGame.Update();
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveGame));
                    serializer.Serialize(stream, m_SaveGame);
                }
            }
            
        }
        private void saveFinished(int taskId)
        {
        }





        public void LoadGame()
        {
             if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
             {
                 return;
             }

            if (App.m_StorageDevice != null && App.m_StorageDevice.IsConnected) 
            {
                LoadGameCallback(null);
            }
            else
            {
                Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(
                    new AsyncCallback(this.LoadGameCallback), null);
            }
        }

        private void LoadGameCallback(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                App.m_StorageDevice =
                    Microsoft.Xna.Framework.GamerServices.Guide.EndShowStorageDeviceSelector(result);
            }

            if (App.m_StorageDevice != null && App.m_StorageDevice.IsConnected)
            {
                // Exceptions here are caught and ignored, leaving m_SaveGame and m_bSaveExists as
                // they were before the failing step.
                try
                {
                    using (Microsoft.Xna.Framework.Storage.StorageContainer container =
                        App.m_StorageDevice.OpenContainer("Avatar Squadron"))
                    {
                        string filename = System.IO.Path.Combine(container.Path, "gamesave.xml");
                        // A missing file is not treated as an error; it only records that no save
                        // exists.
                        if (System.IO.File.Exists(filename))
                        {
                            using (System.IO.FileStream stream = System.IO.File.Open(filename, System.IO.FileMode.Open))
                            {
                                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveGame));
                               
                                m_SaveGame = (SaveGame)serializer.Deserialize(stream);
                                // Restore is applied to the newly loaded object, which has
                                // replaced the previous m_SaveGame.
                                m_SaveGame.Restore();
                                // This is set only after deserialization and Restore have both
                                // succeeded.
                                Program.m_App.m_bSaveExists = true;
                            }
                        }
                        else
                        {
                            Program.m_App.m_bSaveExists = false;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

       
          

    }
}
