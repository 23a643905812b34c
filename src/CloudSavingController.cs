/*
 * Routes cloud-save requests from the UI to FirebaseDatabaseController and puts a connectivity
 * check in front of the Facebook sign-in. The static Instance is only set in Start, so a caller
 * that runs before any Start has happened sees null.
 */
using UnityEngine;

public class CloudSavingController : MonoBehaviour
{
    public static CloudSavingController Instance;

    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// userName is stored in the save beside the id, which becomes the key of the record.
    /// </summary>
    public void SaveToCloud(string id, string userName)
    {
        FirebaseDatabaseController.Instance.PushCurrentSave(id, userName);
    }

    public void RetrieveFromCloud(string id, string userName)
    {
        FirebaseDatabaseController.Instance.RetrieveData(id, userName);
    }

    public void LoginWithFB_CloudSave()
    {
        // Online, the player signs in and the cloud saving panel opens; offline, the connection message shows.
        StartCoroutine(MasterControl.Instance.checkInternetConnection((isConnected) => {
            if (isConnected) {
                FacebookManager.Instance.Login();
            }
            else {
                Controller.Instance.messagePanel.Connection();
                Controller.Instance.messagePanel.Active();
            }
        }));
    }

}
