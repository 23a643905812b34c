/*
 * Popup shown when the player appears stuck. It offers a hint or a skip, each paid from its
 * balance or by an ad, plus buttons to get more of either. It follows the same Active, Back, Close
 * and Deactive steps as the plain hint panel, but Deactive leaves the UI press flag alone. Every
 * action closes the panel and tells GameController to stop waiting on it, so the stuck flow does
 * not stay pending after a choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintPanel_Stuck : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField] Image watchVideoIcon_Hint;
    [SerializeField] Image watchVideoIcon_Skip;
    [SerializeField] Text hintPriceText;
    [SerializeField] Text skipPriceText;
    [SerializeField] GameObject hint;
    [SerializeField] GameObject skip;
    [SerializeField] RectTransform image;
    [SerializeField] RectTransform text;
    [SerializeField] RectTransform skip1;
    [SerializeField] RectTransform hint1;
    // 15
    [SerializeField] Text hintText1;
    // 10
    [SerializeField] Text skipText1;

    [SerializeField] private Sprite bg_new; // hint、skip
    [SerializeField] private Sprite bg_old; // hint、skip


    public void Clean()
    {
    }

    void Start ()
    {

    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Active()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
        Init();
        SoundManager.Instance.PlaySFX(SFX.popUpOpen);
    }

    public void Init()
    {
        // Each video icon is visible only while its balance is empty.
        if (PrefInfo.GetTotalSkip() > 0)
        {
            watchVideoIcon_Skip.gameObject.active = false;
        }
        else
        {
            watchVideoIcon_Skip.gameObject.active = true;
        }
        if (PrefInfo.GetTotalHint() > 0)
        {
            watchVideoIcon_Hint.gameObject.active = false;
        }
        else
        {
            watchVideoIcon_Hint.gameObject.active = true;
        }
        hintText1.text = "额外获得15个提示";
        skipText1.text = "额外获得10次跳过";
        // Progress toward 10 comes from the "adhint" and "adskip" preferences. Each button takes
        // bg_new once its count reaches 10 and bg_old below that.
        hintPriceText.text = string.Format("{0}/10", PlayerPrefs.GetInt("adhint", 0));
        skipPriceText.text = string.Format("{0}/10", PlayerPrefs.GetInt("adskip", 0));
        if (PlayerPrefs.GetInt("adskip", 0) >= 10)
        {
            skip.GetComponent<Image>().sprite = bg_new;
        }
        else
        {
            skip.GetComponent<Image>().sprite = bg_old;

        }
        if (PlayerPrefs.GetInt("adhint", 0) >= 10)
        {
            hint.GetComponent<Image>().sprite = bg_new;
        }
        else
        {
            hint.GetComponent<Image>().sprite = bg_old;
        }

    }

    public void Back()
    {
        GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose);
    }

    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Back();
        BackButton.Instance.Back(false);
    }

    public void OnBack()
    {
        Back();
    }

    public void ShowHint()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Close();
        // There is no balance or ad check before calling the UI here, unlike the plain hint panel.
        // The wait is cleared before asking for a hint or skip, but after requesting more hints or
        // skips.
        GameController.Instance.StopWaitingForStuckHintPanel();
        GameController.Instance.ui.Hint();
    }

    public void GetMoreHint()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Close();
        MasterControl.Instance.CheckConnection();
        GameController.Instance.ui.GetMoreHint();
        GameController.Instance.StopWaitingForStuckHintPanel();
    }

    public void Skip()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Close();
        GameController.Instance.StopWaitingForStuckHintPanel();
        GameController.Instance.ui.Skip();
    }

    public void GetMoreSkip()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        // Here the connection check runs before closing; in GetMoreHint it runs after closing.
        MasterControl.Instance.CheckConnection();
        Close();
        GameController.Instance.ui.GetMoreSkip();
        GameController.Instance.StopWaitingForStuckHintPanel();
    }
}
