/*
 * Popup offering a hint, paid either from the saved balance or by watching an ad. Active plays the
 * open sound, registers the panel with BackButton and fills it in through Init. Back starts the
 * "Close" animation, and Close also pops BackButton. Deactive releases BackButton, re-enables UI
 * presses and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintPanel : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField] Image watchVideoIcon;
    [SerializeField] Text hintPriceText;
    [SerializeField] GameObject hint;
    [SerializeField] RectTransform image;
    [SerializeField] RectTransform text;
    [SerializeField] RectTransform hint1;
    // 15
    [SerializeField] Text hintText1;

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
        GameController.Instance.ui.canPress = true;
        gameObject.active = false;
    }

    public void Active()
    {
        SoundManager.Instance.PlaySFX(SFX.popUpOpen);
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
        Init();
    }

    public void Init()
    {
        // The video icon shows only when the hint balance is empty, since the hint will then come
        // from an ad.
        if (PrefInfo.GetTotalHint() > 0)
        {
            watchVideoIcon.gameObject.active = false;
        }
        else
        {
            watchVideoIcon.gameObject.active = true;
        }
        hintText1.text = "额外获得15个提示";
        // Shows progress toward 10 from the "adhint" preference; at 10 or more the button switches
        // to the bg_new sprite.
        hintPriceText.text = string.Format("{0}/10", PlayerPrefs.GetInt("adhint", 0));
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

    public void GetMoreHint()
    {
        MasterControl.Instance.CheckConnection();
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Close();
        GameController.Instance.ui.GetMoreHint();
    }

    public void UseHint()
    {
        // When there is neither a ready ad nor a hint balance, nothing happens and the panel stays
        // open.
        if (HintManager.Instance.canWatchAd|| PrefInfo.GetTotalHint()>0)
        {
            Close();
            GameController.Instance.ui.Hint();
        }
    }
}
