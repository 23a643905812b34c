/*
 * Announces a new version number and offers a store link. Active registers this panel with
 * BackButton and shows it, and Deactive releases BackButton and hides it. Back, the back key and
 * Close all fire the Animator's "Close" trigger; Close also plays a click, and ToStore opens the
 * store first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a new version exists.
/// </summary>
public class upgradePanel : MonoBehaviour, OnBack
{
    [SerializeField] Text text;

    public void SetUp(int version)
    {
        text.text = "新版本 " + version + " 已发布";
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
        BackButton.Instance.Back(false);
    }

    public void OnBack()
    {
        Back();
    }

    public void ToStore()
    {
        MasterControl.Instance.ToStore();
        Close();
    }
}
