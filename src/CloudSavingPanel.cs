/*
 * Panel for saving or restoring the signed-in player's progress in the cloud. SetUp must come
 * first, since Save and Restore pass on the id and name it stores. It registers with BackButton
 * when shown and calls Done when hidden, which lets the back key work again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saves to or restores from the cloud for the signed-in player.
/// </summary>
public class CloudSavingPanel : MonoBehaviour, OnBack
{
    [SerializeField] Text playerText;

    string id;
    string userName;

    public void SetUp(string id, string userName)
    {
        this.id = id;
        this.userName = userName;
        playerText.text = userName;
    }

    public void Active()
    {
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Back()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }

    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1);
        Back();
        // Back(false) locks the back key until Deactive calls Done.
        BackButton.Instance.Back(false);
    }

    public void OnBack()
    {
        Back();
    }

    public void Save()
    {
        CloudSavingController.Instance.SaveToCloud(id, userName);
    }

    public void Restore()
    {
        CloudSavingController.Instance.RetrieveFromCloud(id, userName);
    }
}
