/*
 * Shows the skip pop-up. Active registers it with the back button, plays the open sound and
 * refreshes its contents through Init. Its buttons either use a skip or hand off to the game UI to
 * get more. Init picks the watch-video icon and the button background from the skip count and the
 * stored "adskip" counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipPanel : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField]
    private Image watchVideoIcon;

    [SerializeField]
    private Text skipPriceText;

    [SerializeField]
    private GameObject skip;

    [SerializeField]
    private RectTransform image;

    [SerializeField]
    private RectTransform text;

    [SerializeField]
    private RectTransform skip1;

    [SerializeField]
    private Text skipText1;

    [SerializeField]
    private Sprite bg_new;

    [SerializeField]
    private Sprite bg_old;

    public void Clean()
    {
    }

    private void Start()
    {
    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        // Lets the game UI accept presses again once the panel is gone.
        GameController.Instance.ui.canPress = true;
        base.gameObject.active = false;
    }

    public void Active()
    {
        BackButton.Instance.SetUp(this);
        SoundManager.Instance.PlaySFX(SFX.popUpOpen, 1f);
        base.gameObject.active = true;
        this.Init();
    }

    public void Init()
    {
        if (PrefInfo.GetTotalSkip() > 0)
        {
            // The video icon is shown only when no skips are left.
            this.watchVideoIcon.gameObject.active = false;
        }
        else
        {
            this.watchVideoIcon.gameObject.active = true;
        }
        this.skipText1.text = "额外获得10次跳过";
        // Shows the "adskip" counter out of 10, for example 4/10; at 10 or more the button
        // switches to the bg_new sprite.
        this.skipPriceText.text = string.Format("{0}/10", PlayerPrefs.GetInt("adskip", 0));
        if (PlayerPrefs.GetInt("adskip", 0) >= 10)
        {
            this.skip.GetComponent<Image>().sprite = this.bg_new;
        }
        else
        {
            this.skip.GetComponent<Image>().sprite = this.bg_old;
        }
    }

    public void Back()
    {
        base.GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose, 1f);
    }

    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1f);
        this.Back();
        BackButton.Instance.Back(false);
    }

    public void OnBack()
    {
        this.Back();
    }

    public void GetMoreSkip()
    {
        MasterControl.Instance.CheckConnection();
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1f);
        this.Close();
        GameController.Instance.ui.GetMoreSkip();
    }

    public void UseSkip()
    {
        // Proceeds when a skip is owned or an ad can be watched; otherwise the tap does nothing
        // and the panel stays open.
        if (HintManager.Instance.canWatchAd || PrefInfo.GetTotalSkip() > 0)
        {
            this.Close();
            GameController.Instance.ui.Skip();
        }
    }
}
