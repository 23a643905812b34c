/*
 * Runs the settings popup. It reflects and toggles the sound, music and kid-mode settings stored
 * in PlayerPrefs, and shows store prices and the app version. Purchase, restore, cloud save and
 * page links are forwarded to MasterControl and CloudSavingController. Active registers the popup
 * with BackButton and calls Init, which redraws every toggle from the saved prefs so the icons
 * match whatever changed while the popup was hidden. Each toggle method flips its pref and swaps a
 * pair of on/off objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour, OnBack
{
    [SerializeField] GameObject muteObj;
    [SerializeField] GameObject unmuteObj;

    [SerializeField] GameObject muteMusicObj;
    [SerializeField] GameObject unmuteMusicObj;

    [SerializeField] GameObject kidModeOnObj;
    [SerializeField] GameObject kidModeOffObj;

    [SerializeField] GameObject kidModeButton;

    [SerializeField] Text removeAdPRiceTExt;
    [SerializeField] Text premiumPriceText;

    [SerializeField] Text versionText;
    [SerializeField] Text dateText;

    [SerializeField] GameObject noAds;
    [SerializeField] GameObject preminmButton;
    [SerializeField] GameObject restoreButton;
    [SerializeField] GameObject weibo;
    [SerializeField] GameObject line1;

    [SerializeField] GameObject line2;
    [SerializeField] GameObject line3;
    [SerializeField] GameObject line4;

    [SerializeField] GameObject zalrelix;
    [SerializeField] Text zalrelixText;

    public static Settings Instance { get; set; }

    // Use this for initialization
    void Awake()
    {
        // The first instance stays in Instance; later ones still run the rest of Awake but are not
        // registered.
        if (Instance == null)
        {
            Instance = this;
        }

        // Store and social entries start hidden, and Init does not show them again.
        noAds.SetActive(false);
        preminmButton.SetActive(false);
        restoreButton.SetActive(false);
        weibo.SetActive(false);
        line1.SetActive(false);
        line2.SetActive(false);
        line3.SetActive(false);
        line4.SetActive(false);

    }


    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Active()
    {

        FireBaseManager.Instance.LogPressSettings();

        SoundManager.Instance.PlaySFX(SFX.popUpOpen);
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
        Init();
    }

    public void Init()
    {
        if (Controller.Instance.isShowLogoText)
        {
            zalrelix.SetActive(true);
            zalrelixText.text = "欢迎关注晨光游戏官方微信\n公众号：晨光独立游戏\n微信客服：0000000000\n通关攻略Q群：000000000\n<color=#FF0000>更多好玩，更多福利</color>";
        }
        else
        {
            zalrelix.SetActive(false);
        }
 
        versionText.text = "Version " + Application.version;

        // Sound and music default to on (1) when the key is missing, and kid mode defaults to off
        // (0).
        if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
        {
            muteObj.active = false;
            unmuteObj.active = true;
        }
        else
        {
            muteObj.active = true;
            unmuteObj.active = false;
        }

        if (PlayerPrefs.GetInt("MusicOn", 1) == 1)
        {
            muteMusicObj.active = false;
            unmuteMusicObj.active = true;
        }
        else
        {
            muteMusicObj.active = true;
            unmuteMusicObj.active = false;
        }

        // The kid-mode button appears only when the KidModeActivated pref is exactly the string
        // YES.
        if (PlayerPrefs.GetString("KidModeActivated", "NO").Equals("YES"))
        {
            kidModeButton.SetActive(true);
            if (PlayerPrefs.GetInt("KidMode", 0) == 0)
            {
                kidModeOffObj.active = true;
                kidModeOnObj.active = false;
            }
            else
            {
                kidModeOffObj.active = false;
                kidModeOnObj.active = true;
            }
        }
        else
        {
            kidModeButton.SetActive(false);
        }

        // If the prices cannot be fetched, the catch leaves the previous text in place.
        try
        {
            removeAdPRiceTExt.text = MasterControl.Instance.GetPrice(2);
            premiumPriceText.text = MasterControl.Instance.GetPrice(3);
        }
        catch
        {
            
        }
        


    }

    public void Save()
    {
        CloudSavingController.Instance.LoginWithFB_CloudSave();
        Close();
    }


    /// <summary>
    /// Flips the KidMode pref between 0 and 1 and swaps the on/off icons to match.
    /// </summary>
    public void KidMode()
    {
        if (PlayerPrefs.GetInt("KidMode", 0) == 0)
        {
            PlayerPrefs.SetInt("KidMode", 1);
            kidModeOffObj.active = false;
            kidModeOnObj.active = true;
        }
        else
        {
            PlayerPrefs.SetInt("KidMode", 0);
            kidModeOffObj.active = true;
            kidModeOnObj.active = false;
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

    public void Test()
    {
        if (!Controller.TEST_MODE)
        {
            Controller.TEST_MODE = true;
        }
        else
        {
            Controller.TEST_MODE = false;
        }

        // TEST_MODE is static, so the flipped value survives reloading the first scene.
        Application.LoadLevel(0);
    }

    public void ToStore()
    {
        MasterControl.Instance.ToFanpage();
    }





    public void Restore()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        MasterControl.Instance.CheckConnection();
        MasterControl.Instance.Restore();

        Close();
    }

    

    /// <summary>
    /// The popup closes before the purchase is started.
    /// </summary>
    public void RemoveAd()
    {
        MasterControl.Instance.CheckConnection();
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Close();
        MasterControl.Instance.BuyNoAds();
    }

    public void LogPremium()
    {

        FireBaseManager.Instance.LogPressPremiumSettings();
    }

    public void Sound()
    {
        Debug.Log("SOUNND");
        if (SFXToggle())
        {
            muteObj.active = false;
            unmuteObj.active = true;
        }
        else
        {
            muteObj.active = true;
            unmuteObj.active = false;
        }

    }

    /// <summary>
    /// Returns the new state, which is true when sound has just been turned on. Turning it off
    /// stops playing effects before saving 0; turning it on saves 1 and plays a confirmation sound.
    /// </summary>
    public bool SFXToggle()
    {
        if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
        {

            SoundManager.Instance.StopSFX();
            PlayerPrefs.SetInt("SoundOn", 0);
            return false;
        }
        else
        {
            PlayerPrefs.SetInt("SoundOn", 1);
            SoundManager.Instance.PlaySFX(SFX.soundOn);
            return true;
        }
    }

    public void Music()
    {
        Debug.Log("Music");
        if (MusicToggle())
        {
            muteMusicObj.active = false;
            unmuteMusicObj.active = true;
        }
        else
        {
            muteMusicObj.active = true;
            unmuteMusicObj.active = false;
        }

    }

    /// <summary>
    /// Follows the same pattern as SFXToggle, but pauses or resumes the current music instead of
    /// stopping it.
    /// </summary>
    public bool MusicToggle()
    {
        if (PlayerPrefs.GetInt("MusicOn", 1) == 1)
        {

            SoundManager.Instance.PauseMusic();
            PlayerPrefs.SetInt("MusicOn", 0);
            return false;
        }
        else
        {
            SoundManager.Instance.ContinueMusic();
            PlayerPrefs.SetInt("MusicOn", 1);
            return true;
        }
    }



}
