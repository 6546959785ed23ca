using System.Collections;
using UnityEngine;
using Storage;

public class XboxStorageManager : SingletonBehaviour<XboxStorageManager>
{
    //In case we might be having scripts that might be connecting after us
    public System.Action<byte[], int> OnLoadSuccess;
    public System.Action<int> OnLoadFailed;    

    //Actions hooked to this, can only be callled on the UPDATE loop of another Unit, it cannot be called by external threads / events / etc
    //So we are going to have to pass the players that are currently signed in on this action, and activate this on booting the Streaming manager
    //or on the initial XboxStorage manager setup
    public System.Action<int> OnLoadingStarted = (x) => { };

    /// <summary>
    /// Changing this name makes every player start from a new, empty container.
    /// </summary>
    const string defaultContainerName = "PlayerPrefsContainerTest0007";

    //We cannot use multiple blobs, so our storage is gpping to be just one, and we rewrite / reserialize it in every possible moment that is possible
    //so we ensure that PlayerPrefs is synced with Cloud Storage
    const string tempBlobName = "BlobStorage";

    public bool Initialized
    {
        get
        {
            return StorageManager.AmFullyInitialized();
        }
    }

    void Awake()
    {     
    }

    public void InitializeStorageManager()
    {
        StorageManager.Create();
        StartCoroutine(WaitOneFrame());
    }

    /// <summary>
    /// Calls Create again every frame until the storage manager reports full initialization.
    /// </summary>
    public IEnumerator WaitOneFrame()
    {
        yield return 0;

        if (!StorageManager.AmFullyInitialized())
        {
            InitializeStorageManager();
        }

    }        

    /// <summary>
    /// Writes the whole settings buffer into the single blob, replacing what was there.
    /// </summary>
    public void Save(ulong accountID, byte[] dataToSave)
    {              
        ConnectedStorage connectedStorage = null;
        ContainerContext activeContainer = null;

        ConnectedStorage.CreateAsync((int)accountID, defaultContainerName, delegate (ConnectedStorage storage, CreateConnectedStorageOp op)
        {
            if (op.Success)
            {     
                connectedStorage = storage;
                activeContainer = connectedStorage.OpenOrCreateContainer(defaultContainerName.ToString());
                DataMap dataMap = DataMap.Create();                
                dataMap.AddOrReplaceBuffer(tempBlobName, dataToSave);

                connectedStorage.SubmitUpdatesAsync(dataMap, null, delegate (ContainerContext storage2, SubmitDataMapUpdatesAsyncOp op2)
                {
                    if (op2.Success)
                    {                        
                        connectedStorage.Dispose();
                    }
                    else
                    {                        
                        Debux.LogError("Couldnt submit save data to storage");
                        connectedStorage.Dispose();
                    }
                }, null);
            }
            else
            {
                Debux.LogError("Couldnt connect to storage");
            }
        });
    }    
    
    public void Load(ulong accountID, int playerID)
    {
        //In Xbox Consoles... This event trigger cannot be called from a Thread other than Main Thread.
        OnLoadingStarted.Invoke(playerID);

        ConnectedStorage connectedStorage = null;
        ContainerContext activeContainer = null;

        ConnectedStorage.CreateAsync((int)accountID, defaultContainerName, delegate (Storage.ConnectedStorage storage, Storage.CreateConnectedStorageOp op)
        {
            if (op.Success)
            {                
                connectedStorage = storage;
                activeContainer = connectedStorage.OpenOrCreateContainer(defaultContainerName.ToString());

                storage.GetAsync(new string[] { tempBlobName }, delegate (ContainerContext container, GetDataMapViewAsyncOp o, DataMapView view)
                {
                    if (o.Success)
                    {
                        byte[] data = view.GetBuffer(tempBlobName);
                        OnLoadSuccess.Invoke(data, playerID); //Deserialize called // Only in the PlayersControllerXbox
                    }
                    else
                    {
                        // A failed read can still carry data; if the blob is non-empty it is used
                        // instead of defaults.
                        if(view != null && view.Length(tempBlobName) > 0)
                        {
                            byte[] data = view.GetBuffer(tempBlobName);
                            OnLoadSuccess.Invoke(data, playerID); //Deserialize called // Only in the PlayersControllerXbox
                        }
                        else
                        {
                            OnLoadFailed.Invoke(playerID);
                        }
                    }
                    connectedStorage.Dispose();
                });
            }
            else
            {
                Debux.LogError("Could not connect to storage and download data for player ID: " + playerID);
                OnLoadFailed.Invoke(playerID);
            }
        });
    }

    public void ResetPlayerSettingsBuffer(int playerId, string bufferToReset)
    {
        if (!Initialized)
            return;

        ConnectedStorage connectedStorage = null;

        ConnectedStorage.CreateAsync(playerId, defaultContainerName, delegate (ConnectedStorage storage, CreateConnectedStorageOp op)
        {
            if (op.Success)
            {
                connectedStorage = storage;
                // The reset replaces the named buffer with one zero byte rather than removing it.
                byte[] bufferToSave = new byte[1];
                DataMap dataMap = DataMap.Create();
                dataMap.AddOrReplaceBuffer(bufferToReset, bufferToSave);

                connectedStorage.SubmitUpdatesAsync(dataMap, null, delegate (ContainerContext stor, SubmitDataMapUpdatesAsyncOp operation)
                {
                    if (!operation.Success)
                    {
                        Debux.LogError("Couldnt reset player settings buffer");
                    }
                    connectedStorage.Dispose();
                }, null);
            }
            else
            {
                Debux.LogError("Couldnt connect to storage");
            }
        });
    }

    public void DeleteContainerForPlayer(int playerId)
    {
        if (!Initialized)
            return;
        //This container will create it and delete it just to have a clean sheet when we are adding new players.
        ConnectedStorage.CreateAsync(playerId, defaultContainerName, delegate (Storage.ConnectedStorage storage, Storage.CreateConnectedStorageOp op)
        {
            if (op.Success)
            {
                storage.DeleteThisContainer(delegate (ConnectedStorage storage2, DeleteContainerAsyncOp op2)
                {
                    if (op2.Success)
                    {
                    }
                    else
                    {
                        Debux.LogError("Couldnt delete container for player ID: " + playerId);
                    }
                    storage.Dispose();
                });
            }
            else
            {
                Debux.LogError("Couldnt connect to storage");
            }
        });
    }

    //Ended up using ResetPlayerSettings as its easier
    public void DeleteSaveGame(int playerId, string blobToRemove)
    {
        ConnectedStorage connectedStorage = null;

        ConnectedStorage.CreateAsync(playerId, defaultContainerName, delegate (Storage.ConnectedStorage storage, Storage.CreateConnectedStorageOp op)
        {
            if (op.Success)
            {
                connectedStorage = storage;

                connectedStorage.DeleteAsync(new[] { blobToRemove }, delegate (ContainerContext storage2, SubmitDataMapUpdatesAsyncOp op2)
                {
                    if (op2.Success)
                    {
                    }
                    else
                    {
                        Debux.LogError("Couldnt delete blob: " + blobToRemove);
                    }
                    connectedStorage.Dispose();
                });
            }
            else
            {
                Debux.LogError("Couldnt connect to storage");
            }
        });
    }

    public void ListAllBlobsFromContainer(int playerId)
    {
        ConnectedStorage connectedStorage = null;
        ContainerContext activeContainer = null;

        //Only if I open sesions successfully, we are connected!
        ConnectedStorage.CreateAsync(playerId, defaultContainerName, delegate (Storage.ConnectedStorage storage, Storage.CreateConnectedStorageOp op)
        {
            if (op.Success)
            {
                connectedStorage = storage;
                activeContainer = connectedStorage.OpenOrCreateContainer(defaultContainerName.ToString());
                activeContainer.QueryBlobInfoAsync(string.Empty, delegate (ContainerContext container, BlobInfoQueryAsyncOp o)
                {
                    QueryBlobInfoReturns(container, o);
                    connectedStorage.Dispose();
                });
            }
        });
    }

    void QueryBlobInfoReturns(ContainerContext storage, BlobInfoQueryAsyncOp op)
    {
        if (op.Success)
        {
            for (uint i = 0; i < op.Query.Length; i++)
            {
                BlobInfo blobInfo = op.Query[i];
            }
            op.Query.Dispose();
        }
    }
}
