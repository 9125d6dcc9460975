/*
 * Backs up and restores the whole DataManager state as JSON through the cross-platform saved-games
 * client. RequestRecentData loads the first listed snapshot if any exist, and otherwise uploads a
 * new backup. A loaded snapshot replaces local data and reloads the scenes when
 * DataManager.Compare accepts it; otherwise the local data is uploaded instead. The backup button
 * is disabled while a request is running and re-enabled when a load completes or a save succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SA.CrossPlatform.GameServices;
using System;
using SA.Foundation.Templates;
using System.Text;

public class CloudManager : MonoBehaviour
{
    private static CloudManager _instance = null;

    public static CloudManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(CloudManager)) as CloudManager;
                _instance.Init();
            }
            return _instance;
        }
    }

    public Button objectBackup;
    public bool isLoaded = false;
    public DateTime savedTime;

    void Init()
    {
    }

    public void RequestRecentData()
    {
        objectBackup.interactable = false;
        var client = UM_GameService.SavedGamesClient;
        client.FetchSavedGames(
            (UM_SavedGamesMetadataResult result) => {
                if (result.IsSucceeded)
                {
                    if (result.Snapshots.Count > 0)
                    {
                        ReceivedData(result.Snapshots[0]);
                    }
                    else
                    {
                        Backup();
                    }
                }
                else
                {
                    Debug.LogError("FetchSavedGames failed: " + result.Error.FullMessage);
                }
            }
        );
    }

    public void Backup()
    {
        objectBackup.interactable = false;
        // Only fields that JsonUtility serializes on DataManager go into the backup.
        byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(DataManager.instance));

        var client = UM_GameService.SavedGamesClient;
        client.SaveGame(
            "Saved",
            bytes,
            (SA_Result result) => {
                if (result.IsSucceeded)
                {
                    objectBackup.interactable = true;
                    isLoaded = true;
                    // Records the local data's time as the moment of the latest backup.
                    savedTime = DataManager.instance.time;
                    PopupManager.instance.popupOption.GetComponent<MenuOption>().BackupValidate();
                    Debug.Log("Game saved");
                }
                else
                {
                    Debug.Log("Failed to save: " + result.Error.FullMessage);
                }
            }
        );
    }

    /// <summary>
    /// LoadScene without a mode replaces all loaded scenes with scene 0.
    /// </summary>
    public void Restore()
    {
        SceneManager.UnloadScene(1);
        SceneManager.LoadScene(0);
    }

    public void ReceivedData(UM_iSavedGameMetadata gameData)
    {
        var client = UM_GameService.SavedGamesClient;
        client.LoadGameData(
            gameData,
            (UM_SavedGameDataLoadResult result) => {
                objectBackup.interactable = true;
                if (result.IsSucceeded)
                {
                    isLoaded = true;
                    string json = Encoding.UTF8.GetString(result.Data);

                    // Deserializes into a separate object first, so its time can be read and
                    // compared before local data is touched.
                    DataManager targetData = JsonUtility.FromJson<DataManager>(json);
                    savedTime = targetData.time;
                    if (DataManager.instance.Compare(targetData))
                    {
                        // Overwrites the existing instance in place, so references to
                        // DataManager.instance stay valid. The data is saved locally before the
                        // reload.
                        JsonUtility.FromJsonOverwrite(json, DataManager.instance);
                        DataManager.instance.Save();
                        Restore();
                    }
                    else
                    {
                        Backup();
                    }
                    PopupManager.instance.popupOption.GetComponent<MenuOption>().BackupValidate();
                }
                else
                {
                    Debug.LogError("Failed to load saved game data: " + result.Error.FullMessage);
                }
            }
        );
    }
}
