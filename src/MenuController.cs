/*
 * Drives the main level-select menu: it sizes the menu panel and camera to the screen's aspect
 * ratio, switches among the normal, hardest, challenge and halloween modes, and keeps the
 * scrolling chapter list, shortcut icons and background colour in step with the scroll position.
 * For the online modes, the public mode entry points first run MasterControl's connection check
 * and only then call the matching Open method. Each Open method hides the old title, shows the new
 * one, sets chapterHeight, moves the HandPointer and calls SetUpModeInfo to refill the buttons and
 * labels. SetUp must load data before SetUpModeInfo indexes it by mode. Update then derives the
 * visible chapter each frame from menuHolderTransform's y position, and Show and Hide slide the
 * whole panel in from and out to the left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour,ICleanable,OnBack
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awakened; a later-awakened
    /// instance replaces it.
    /// </summary>
    public static MenuController Instance;
    /// <summary>
    /// Next level to play in the shown mode: one past the unlocked count, capped at the mode's
    /// total in SetUpModeInfo.
    /// </summary>
    private int currentLevel = 1;
    /// <summary>
    /// One entry per mode, indexed by (int)GameMode and handed to HandPointer.SetPos whenever a
    /// mode is opened or SetUp runs.
    /// </summary>
    public Transform[] currentSelectedLevelButtons = new Transform[Controller.TOTAL_MODE];
    [SerializeField]
    private Text totalMedalText;
    [SerializeField]
    private Text currentLevelText, playButtonText, leftButtonText, rightButtonText;
    [SerializeField]
    public LevelButtonManager levelButtonManager;
    private Transform _transform;
    [SerializeField]
    private Exit exit;
    [SerializeField]
    private upgradePanel upgradePanel;
    [SerializeField]
    private ConfirmPanel confirmPanel;
    [SerializeField]
    private ConnectionCheckUI connectionCheckUI;
    [SerializeField] private Rate rate;

    /// <summary>
    /// Vertical spacing of one chapter in the scroll list. It starts at the normal-mode value and
    /// is replaced by each Open method (300 halloween, 600 challenge, 225 hardest, 525 normal);
    /// Update and the scroll coroutines divide or multiply by it.
    /// </summary>
    private float chapterHeight = 525f;
    [SerializeField] private Transform menuHolderTransform;
    private LevelData levelData;
    /// <summary>
    /// Filled in SetUp and indexed by (int)GameMode in SetUpModeInfo.
    /// </summary>
    private Data[] data;
    [SerializeField] private Transform[] titles;
    /// <summary>
    /// Cleared when a mode switch starts and set again by ShowTitle once the new title has slid in;
    /// while it is false, every Open method and HotStart only scroll to the current level.
    /// </summary>
    private bool canSwapMode = true;
    private bool first = true;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField]
    private GameObject title, premiumButton, noadButton, waitButton, comingSoonPanel,newNotifyButton, headerPanel, zalrelix;
    [SerializeField] private Transform eventButtonsHolder;
    [SerializeField] private Image backToTOpImage, toLevelImage, toBottomImage, backGroundImage;

    /// <summary>
    /// Zero-based chapter holding currentLevel, set in SetUpModeInfo; Update compares the scroll
    /// position against it for the to-level icon.
    /// </summary>
    private int currentChapter;
    public GameMode currentSelectedMode;
    [SerializeField]
    private Color[] buttonColors;
    [SerializeField]
    private Image leftButton, middleButton, rightButton;

    //for background color fade

    private Color currentBackGroundColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Menu rect height after Awake has sized it; Update adds it to the scroll position in its
    /// chapter arithmetic.
    /// </summary>
    private float topHeight;
    [SerializeField]
    private Text zalrelixText;

    /// <summary>
    /// Set by SetActiveEvent; BelowButton dispatches on it.
    /// </summary>
    private GameMode currentEvent;

    /// <summary>
    /// isSelectingMode is true while a connection check started by DailyChallenge or HardestMode is
    /// pending; both return at once while it is set, so a second tap does not start a second check.
    /// </summary>
    private bool isConnected, isSelectingMode;

    //for showing top and to top icon;
    private Color shown = new Color(1f, 1f, 1f, 1f), hiden = new Color(1f, 1f, 1f, 0.2f);

    /// <summary>
    /// Starts at -1 so the first Update sees a change and calls ShowChapter.
    /// </summary>
    private int current = -1;

    /// <summary>
    /// Set by Hide while the panel slides out; Update then leaves the background colour alone.
    /// </summary>
    private bool isClosing;

    /// <summary>
    /// Makes ShowMenu wait two seconds and fetch remote data only on the first show.
    /// </summary>
    private bool firstAppear = true;
    private bool didRate;

    /// <summary>
    /// Picks the panel width and the camera's orthographic size by matching Screen.width /
    /// Screen.height against known ratios within 0.02. For example, 1080x1920 gives 0.5625, so the
    /// width is 345 and the size is 5. A ratio of 0.7 matches no branch, since it is 0.05 from
    /// 0.75, and gets width 257 and size 8. It also registers the menu as the current back-button
    /// handler.
    /// </summary>
    void Awake()
    {

        Application.targetFrameRate = 60;
        Instance = this;
        _transform = transform;
        BackButton.Instance.SetUp(this);

        // The float cast matters: integer division would give 0 for any portrait screen.
        float ratio = (float)Screen.width / Screen.height;

        // The height is kept from the current rect; only the width is chosen below.
        Vector2 delta = new Vector2(345, rectTransform.sizeDelta.y);

        if (Mathf.Abs(ratio - 0.5625f) < 0.02f)
        {
            //9:16
            delta.x = 345;
            Camera.main.orthographicSize = 5;
        }
        else if (Mathf.Abs(ratio - 0.625f) < 0.02f)
        {
            //10:16
            delta.x = 380;
            Camera.main.orthographicSize = 5.0f;

        }else if (Mathf.Abs(ratio - 0.5f) < 0.02f)
        {
            //8:16
            delta.x = 315;
            Camera.main.orthographicSize = 6.1f;

        }
        else if (Mathf.Abs(ratio - 3.0f/7.0f) < 0.02f)
        {
            //6:14
            delta.x = 257;
            Camera.main.orthographicSize = 7;
        }
        else if (Mathf.Abs(ratio - 6.0f / 13.0f) < 0.02f)
        {
            //6:13
            delta.x = 277.1f;
            Camera.main.orthographicSize = 6.5f;
        }
        else if (Mathf.Abs(ratio - 0.75f) < 0.02f)
        {
            //12:16
            delta.x = 450;
            Camera.main.orthographicSize = 5.0f;
        }
        else
        {
            Camera.main.orthographicSize = 8;
            delta.x = 257.0f;
        }

        rectTransform.sizeDelta = delta;
        

        // Read after the resize, so topHeight reflects the final rect.
        topHeight = rectTransform.sizeDelta.y;
    }


    /// <summary>
    /// Shows the logo panel with its fixed text only when Controller.Instance.isShowLogoText is
    /// set; otherwise it hides the panel.
    /// </summary>
    void Start()
    {
        if (Controller.Instance.isShowLogoText)
        {
            zalrelix.SetActive(true);
            zalrelixText.text = "欢迎关注星河游戏官方微信\n公众号：星河独立游戏\n微信客服：10000000\n通关攻略Q群：10000001\n<color=#FF0000>更多好玩，更多福利</color>";

            


        }
        else
        {
            zalrelix.SetActive(false);
        }
    }

    /// <summary>
    /// Only modes after challenge in the enum count as events. It hides every child of
    /// eventButtonsHolder and shows the one at (int)eventMode - (int)challenge - 1, so the first
    /// mode after challenge maps to child 0. If that child does not exist, GetChild throws and the
    /// empty catch leaves all children hidden, even though currentEvent has already changed.
    /// </summary>
    public void SetActiveEvent(GameMode eventMode)
    {

        if (eventMode <= GameMode.challenge)
            return;

        try
        {
            currentEvent = eventMode;
            foreach (Transform t in eventButtonsHolder)
            {
                t.gameObject.SetActive(false);
            }
            eventButtonsHolder.GetChild((int)eventMode - (int)GameMode.challenge - 1).gameObject.SetActive(true);
        }
        catch { }

        

    }



    /// <summary>
    /// Puts the title 400 units right of its resting place, then moves it 30% of the remaining gap
    /// each frame until it is within one unit. A 400 gap shrinks to 280, 196 and so on, ending
    /// after about 17 frames. It then snaps the title into place and re-enables mode swapping.
    /// </summary>
    IEnumerator ShowTitle(GameMode mode)
    {
        Transform title = titles[(int)mode];
        title.gameObject.SetActive(true);

        Vector3 defaultPos = title.localPosition;
        Vector3 from = defaultPos + new Vector3(400, 0);
        title.localPosition = from;

        while (title.localPosition.x > defaultPos.x + 1)
        {
            title.localPosition = Vector3.Lerp(title.localPosition, defaultPos, 0.3f);
            yield return null;
        }
        canSwapMode = true;
        title.localPosition = defaultPos;
    }


    /// <summary>
    /// Slides the title 400 units left with the same 30% step, then deactivates it and restores its
    /// position so a later ShowTitle starts from the resting place. It runs alongside ShowTitle,
    /// which animates a different mode's title.
    /// </summary>
    IEnumerator HideTitle(GameMode mode)
    {
        Transform title = titles[(int)mode];
        Vector3 defaultPos = title.localPosition;
        Vector3 to = defaultPos - new Vector3(400, 0);
        title.localPosition = defaultPos;

        while (title.localPosition.x > to.x + 1)
        {
            title.localPosition = Vector3.Lerp(title.localPosition, to, 0.3f);
            yield return null;
        }

        title.gameObject.active = false;

        title.localPosition = defaultPos;
    }

    /// <summary>
    /// Only halloween has an action; christmas and every other value do nothing.
    /// </summary>
    public void BelowButton()
    {
        switch (currentEvent)
        {


            
            case GameMode.halloween:
                Halloween();
                break;
            case GameMode.christmas:
                break;
        }
    }

    /// <summary>
    /// The three buttons are remapped per mode to match the labels set in SetUpModeInfo; here the
    /// left button leads to hardest, except in hardest mode, where it returns to normal.
    /// </summary>
    public void LeftButton()
    {
        if (currentSelectedMode.Equals(GameMode.normal))
        {
            HardestMode();
        }else if (currentSelectedMode.Equals(GameMode.hardest))
        {
            HotStart();
        }else if (currentSelectedMode.Equals(GameMode.challenge))
        {
            HardestMode();
        }else if (currentSelectedMode.Equals(GameMode.halloween))
        {
            HardestMode();
        }
    }

    /// <summary>
    /// In the normal, hardest and challenge modes, the middle button re-enters the current mode,
    /// which only scrolls to the current level; in halloween it goes to normal.
    /// </summary>
    public void MiddleButton()
    {
        if (currentSelectedMode.Equals(GameMode.normal))
        {
            HotStart();
        }
        else if (currentSelectedMode.Equals(GameMode.hardest))
        {
            HardestMode();
        }
        else if (currentSelectedMode.Equals(GameMode.challenge))
        {
            DailyChallenge();
        }
        else if (currentSelectedMode.Equals(GameMode.halloween))
        {
            HotStart();
        }
    }

    /// <summary>
    /// Leads to the challenge mode, except in challenge mode itself, where it returns to normal.
    /// </summary>
    public void RightButton()
    {
        if (currentSelectedMode.Equals(GameMode.normal))
        {
            DailyChallenge();
        }
        else if (currentSelectedMode.Equals(GameMode.hardest))
        {
            DailyChallenge();
        }
        else if (currentSelectedMode.Equals(GameMode.challenge))
        {
            HotStart();
        }
        else if (currentSelectedMode.Equals(GameMode.halloween))
        {
            DailyChallenge();
        }
    }

    /// <summary>
    /// Unlike the challenge and hardest switches, this one does not refresh chapter lock panels,
    /// and it logs the press only when the switch happens.
    /// </summary>
    public void OpenHalloween()
    {
        if (canSwapMode && currentSelectedMode != GameMode.halloween)
        {
            canSwapMode = false;
            levelButtonManager.SetHolder(GameMode.halloween);
            // Switching comingSoonPanel off here and back on after the setup runs it through a
            // disable/enable cycle within the switch.
            comingSoonPanel.active = false;
            StartCoroutine(HideTitle(currentSelectedMode));
            currentSelectedMode = GameMode.halloween;
            StartCoroutine(ShowTitle(currentSelectedMode));

            const float HALLOWEEN_CHAPTER_HEIGHT = 300;
            chapterHeight = HALLOWEEN_CHAPTER_HEIGHT;
            HandPointer.Instance.SetPos(currentSelectedLevelButtons[(int)GameMode.halloween], GameMode.halloween);

            SetUpModeInfo(GameMode.halloween);
            comingSoonPanel.active = true;
            SoundManager.Instance.ChangeMusic(SFX.halloweenTheme);

            FireBaseManager.Instance.LogPressHalloween();
        }
        else
        {
            ToCurrent();
        }
    }

    /// <summary>
    /// Entering halloween needs a successful connection check; when the mode is already halloween,
    /// OpenHalloween is called directly and only scrolls to the current level.
    /// </summary>
    public void Halloween()
    {
        if (currentSelectedMode != GameMode.halloween)
        {
            StartCoroutine(MasterControl.Instance.checkInternetConnection((bool isConnected) =>
            {
                if (isConnected)
                {
                    this.isConnected = isConnected;
                    OpenHalloween();
                }
                else
                {
                    Controller.Instance.messagePanel.Connection();
                    Controller.Instance.messagePanel.Active();
                }
            }
            ));
        }
        else
        {
            OpenHalloween();
        }
    }

    /// <summary>
    /// It shows the connection-check UI and sets isSelectingMode before checking. The callback
    /// clears both before acting, so either outcome releases the guard. On success it fetches
    /// remote data and opens the mode; on failure it shows the connection message and the mode is
    /// unchanged.
    /// </summary>
    public void DailyChallenge()
    {
        if (isSelectingMode)
            return;


        

        if (currentSelectedMode != GameMode.challenge)
        {
            connectionCheckUI.Active();
            isSelectingMode = true;
            StartCoroutine(MasterControl.Instance.checkInternetConnection((bool isConnected) =>
            {

                isSelectingMode = false;
                connectionCheckUI.Close();

                if (isConnected)
                {
                    this.isConnected = isConnected;
                    FireBaseManager.Instance.FetchData();
                    OpenDailyChallenge();
                }
                else
                {
                    Controller.Instance.messagePanel.Connection();
                    Controller.Instance.messagePanel.Active();
                }
            }
            ));
        }
        else
        {
            OpenDailyChallenge();
        }
    }


    /// <summary>
    /// Besides the shared switch steps, it sets up the daily challenge manager the first time it is
    /// needed. The press is logged on every call, including when it only scrolls.
    /// </summary>
    void OpenDailyChallenge()
    {
        if (canSwapMode && currentSelectedMode != GameMode.challenge)
        {
            canSwapMode = false;
            levelButtonManager.SetHolder(GameMode.challenge);
            levelButtonManager.RefreshChapterLockPanels();
            comingSoonPanel.active = false;
            StartCoroutine(HideTitle(currentSelectedMode));
            currentSelectedMode = GameMode.challenge;
            StartCoroutine(ShowTitle(currentSelectedMode));

            const float CHALLENGE_CHAPTER_HEIGHT = 600;
            chapterHeight = CHALLENGE_CHAPTER_HEIGHT;
            HandPointer.Instance.SetPos(currentSelectedLevelButtons[(int)GameMode.challenge], GameMode.challenge);

            SetUpModeInfo(GameMode.challenge);
            comingSoonPanel.active = true;
            SoundManager.Instance.ChangeMusic(SFX.theme, .2f);

            if (!Controller.Instance.dailyChallengeManager.isInit)
            {
                Controller.Instance.dailyChallengeManager.SetUp();
            }

            
        }
        else
        {
            ToCurrent();
        }

        FireBaseManager.Instance.LogPressDailyChallenge();
    }

    /// <summary>
    /// Same switch sequence as the challenge mode, with the hardest chapter height and the normal
    /// theme music; the press is logged on every call.
    /// </summary>
    void OpenHardestMode()
    {
        if (canSwapMode && currentSelectedMode != GameMode.hardest)
        {
            canSwapMode = false;
            levelButtonManager.SetHolder(GameMode.hardest);
            levelButtonManager.RefreshChapterLockPanels();
            comingSoonPanel.active = false;
            StartCoroutine(HideTitle(currentSelectedMode));
            currentSelectedMode = GameMode.hardest;
            StartCoroutine(ShowTitle(currentSelectedMode));

            const float HARDEST_CHAPTER_HEIGHT = 225;
            chapterHeight = HARDEST_CHAPTER_HEIGHT;
            HandPointer.Instance.SetPos(currentSelectedLevelButtons[(int)GameMode.hardest],GameMode.hardest);

            SetUpModeInfo(GameMode.hardest);
            comingSoonPanel.active = true;
            SoundManager.Instance.ChangeMusic(SFX.theme, .2f);
        }
        else
        {
            ToCurrent();
        }

        FireBaseManager.Instance.LogPressHardestMode();
    }

    /// <summary>
    /// When the app regains focus in any mode but normal, it re-checks the connection; if it is
    /// offline, it shows the message and falls back to normal through HotStart, which needs no
    /// connection.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && !currentSelectedMode.Equals(GameMode.normal))
        {
            StartCoroutine(MasterControl.Instance.checkInternetConnection((bool isConnected) =>
            {
                if (isConnected)
                {
                    this.isConnected = isConnected;
                }

                else
                {
                    Controller.Instance.messagePanel.Connection();
                    Controller.Instance.messagePanel.Active();
                    HotStart();
                }
            }
            ));
        }
    }

    /// <summary>
    /// Same guarded connection-check flow as DailyChallenge, ending in OpenHardestMode.
    /// </summary>
    public void HardestMode()
    {
        if (isSelectingMode)
            return;

        if (currentSelectedMode != GameMode.hardest)
        {
            isSelectingMode = true;
            connectionCheckUI.Active();
            StartCoroutine(MasterControl.Instance.checkInternetConnection((bool isConnected) =>
            {

                isSelectingMode = false;
                connectionCheckUI.Close();

                if (isConnected)
                {
                    this.isConnected = isConnected;
                    FireBaseManager.Instance.FetchData();
                    OpenHardestMode();
                }
                else
                {
                    Controller.Instance.messagePanel.Connection();
                    Controller.Instance.messagePanel.Active();
                }
            }
            ));
        }
        else
        {
            OpenHardestMode();
        }        
    }

    /// <summary>
    /// Returning to normal needs no connection check. Here the level-button holder is switched
    /// after SetUpModeInfo, not before it.
    /// </summary>
    public void HotStart()
    {
        if (canSwapMode && currentSelectedMode != GameMode.normal)
        {
            canSwapMode = false;
            comingSoonPanel.active = false;
            StartCoroutine(HideTitle(currentSelectedMode));
            currentSelectedMode = GameMode.normal;
            StartCoroutine(ShowTitle(currentSelectedMode));

            const float NORMAL_CHAPTER_HEIGHT = 525;
            chapterHeight = NORMAL_CHAPTER_HEIGHT;
            HandPointer.Instance.SetPos(currentSelectedLevelButtons[(int)GameMode.normal], GameMode.normal);

            SetUpModeInfo(GameMode.normal);
            levelButtonManager.SetHolder(GameMode.normal);
            comingSoonPanel.active = true;
            SoundManager.Instance.ChangeMusic(SFX.theme, .2f);
        }
        else
        {
            ToCurrent();
        }
    }

    /// <summary>
    /// An unparsable version leaves v at 0. The panel shows only when v is newer than
    /// Controller.GetVersionCode() and has not been reminded yet, and the reminder is then
    /// recorded. For example, "12" against a code of 10 shows once, and a later "12" is skipped.
    /// </summary>
    public void CheckForUpdate(string version)
    {
        int v = 0;
        try
        {
            v = int.Parse(version);
        }
        catch { }
        
        if (!PrefInfo.GetRemindUpdate(v)&&v > Controller.GetVersionCode())
        {
            upgradePanel.SetUp(v);
            upgradePanel.Active();
            PrefInfo.SetRemindUpdate(v);
        }


    }
    public void LogWaiting()
    {
        FireBaseManager.Instance.LogWaiting();
    }

    /// <summary>
    /// It derives the next level and its chapter from the unlocked count. With 7 unlocked and 10
    /// levels per chapter, currentLevel is 8 and currentChapter is (8-1)/10 = 0. With all 100 of
    /// 100 unlocked, 101 is capped to 100, giving chapter 9.
    /// </summary>
    public void SetUpModeInfo(GameMode mode)
    {
        ThemeManager.Instance.ChangeTheme(mode);

        currentLevel = PrefInfo.GetTotalUnlockedLevel(mode) + 1;
        int totalUnlock = PrefInfo.GetTotalUnlockedLevel(mode);

        if (currentLevel > Controller.GetTotalLevel(mode))
            currentLevel = Controller.GetTotalLevel(mode);
        currentChapter = (currentLevel - 1) / Controller.GetTotalLevelPerChapter(mode);
        // Needs data to be loaded by SetUp first.
        levelData = data[(int)mode].Get(currentLevel);



        // buttonColors index 0 goes with normal, 1 with hardest and 2 with challenge; each branch
        // puts the current mode's colour in the middle and colours the side buttons after the mode
        // they lead to. Halloween reuses the normal layout.
        if (mode.Equals(GameMode.normal))
        {
            middleButton.color = buttonColors[0];
            leftButton.color = buttonColors[1];
            rightButton.color = buttonColors[2];
            playButtonText.text = "开始" + "\n<size=10><color=#D72020>(关卡 " + currentLevel + ")</color></size>";
            leftButtonText.text = "困难" + "\n<size=10>模式</size>";
            rightButtonText.text = "每日" + "\n<size=11>挑战</size>";
            newNotifyButton.SetActive(true);
        }
        else if (mode.Equals(GameMode.hardest))
        {
            middleButton.color = buttonColors[1];
            leftButton.color = buttonColors[0];
            rightButton.color = buttonColors[2];
            leftButtonText.text = "普通" + "\n<size=10>模式</size>";
            playButtonText.text = "开始" + "\n<size=10><color=#FFFFFF>(关卡 " + currentLevel + ")</color></size>";
            rightButtonText.text = "每日" + "\n<size=11>挑战</size>";
            newNotifyButton.SetActive(true);
        }
        else if (mode.Equals(GameMode.challenge))
        {
            middleButton.color = buttonColors[2];
            leftButton.color = buttonColors[1];
            rightButton.color = buttonColors[0];
            leftButtonText.text = "困难" + "\n<size=10>模式</size>";
            // In challenge mode the level counter is shown as a day number.
            playButtonText.text = "开始" + "\n<size=10><color=#FFFFFF>(第 " + currentLevel + " 天)</color></size>";
            rightButtonText.text = "普通" + "\n<size=10>模式</size>";
            newNotifyButton.SetActive(false);

        }
        else if (mode.Equals(GameMode.halloween))
        {
            middleButton.color = buttonColors[0];
            leftButton.color = buttonColors[1];
            rightButton.color = buttonColors[2];
            playButtonText.text = "开始" + "\n<size=10><color=#D72020>普通 模式</color></size>";
            leftButtonText.text = "困难" + "\n<size=10>模式</size>";
            rightButtonText.text = "每日" + "\n<size=11>挑战</size>";
            newNotifyButton.SetActive(true);
        }

        

        levelButtonManager.SetUp(data);

        totalMedalText.text = PrefInfo.GetTotalStar(mode).ToString();

        currentLevelText.text = string.Empty;

        // The unlocked count is padded to three digits with grey zeros: 0 shows as grey 000, and 7
        // shows as grey 00 followed by 7, then /total.
        if (totalUnlock == 0)
        {
            currentLevelText.text += "<color=#C0C0C0>000</color>";
            currentLevelText.text += "/" + Controller.GetTotalLevel(mode);
        }
        else
        {
            if (totalUnlock < 10)
                currentLevelText.text += "<color=#C0C0C0>00</color>";
            else if (totalUnlock < 100)
                currentLevelText.text += "<color=#C0C0C0>0</color>";

            currentLevelText.text += totalUnlock + "/" + Controller.GetTotalLevel(mode);
        }
        // Uses currentSelectedMode rather than the mode argument, so callers set
        // currentSelectedMode before calling this.
        levelButtonManager.RefreshButtons(currentSelectedMode);

    }

    /// <summary>
    /// It resets the buttons, loads data and fills in the current mode. When the current mode is an
    /// online one, it re-checks the connection and falls back to normal on failure. The hand
    /// pointer is placed at once and does not wait for that check.
    /// </summary>
    public void SetUp()
    {
        Clean();

        data = DataLoader.Instance.Load();

        SetUpModeInfo(currentSelectedMode);

        if (currentSelectedMode.Equals(GameMode.hardest)
            || currentSelectedMode.Equals(GameMode.halloween)
            || currentSelectedMode.Equals(GameMode.challenge)
            )
        {
            StartCoroutine(MasterControl.Instance.checkInternetConnection((bool isConnected) =>
            {
                if (isConnected)
                    this.isConnected = isConnected;
                else
                {
                    Controller.Instance.messagePanel.Connection();
                    Controller.Instance.messagePanel.Active();
                    HotStart();
                }
            }
            ));
        }

        HandPointer.Instance.SetPos(currentSelectedLevelButtons[(int)currentSelectedMode],currentSelectedMode);


    }

    void Update()
    {
        float height = menuHolderTransform.localPosition.y;
        // Visible chapter = truncate((y + topHeight) / chapterHeight) - 1. For example, y 500,
        // topHeight 600 and chapterHeight 525 give truncate(2.09) - 1 = 1; a sum below
        // chapterHeight gives -1.
        int newCurrent = (int)((height + topHeight) / chapterHeight) - 1;
        if (current != newCurrent)
        {
            current = newCurrent;

            levelButtonManager.ShowChapter(current,(int)currentSelectedMode);
        }


        // The back-to-top icon is bright once the list has scrolled past 400.
        if (height > 400)
        {
            backToTOpImage.color = shown;
        }else{
            backToTOpImage.color = hiden;
        }

        // The to-level icon is bright when the scroll is more than 200 away from topHeight +
        // currentChapter * chapterHeight.
        if (height < topHeight + (currentChapter * chapterHeight - 200) || height > topHeight + (currentChapter*chapterHeight+200))
        {
            toLevelImage.color = shown;
        }
        else
        {
            toLevelImage.color = hiden;
        }

        int totalChapter = Controller.GetTotalChapter(currentSelectedMode);

        // The to-bottom icon stays bright until the scroll is within 200 of the last chapter's
        // position.
        if (height < (topHeight + (totalChapter-1) * chapterHeight - 200))
        {
            toBottomImage.color = shown;
        }
        else
        {
            toBottomImage.color = hiden;
        }



        //set background color
        if (isClosing)
            return;



        try
        {
            // In normal mode the colour moves 5% per frame toward the visible chapter's colour;
            // the other modes jump to their fixed colour. An index of -1 or one past the array
            // throws, and the catch uses colour 0.
            if (currentSelectedMode.Equals(GameMode.normal))
                currentBackGroundColor = Color.Lerp(currentBackGroundColor, Controller.Instance.backGroundColors[current], 0.05f);
            else if (currentSelectedMode.Equals(GameMode.hardest))
                currentBackGroundColor = Controller.Instance.backGroundColors[Controller.hardestModeID];
            else if (currentSelectedMode.Equals(GameMode.challenge))
                currentBackGroundColor = Controller.Instance.backGroundColors[Controller.dailyModeID];
            else if (currentSelectedMode.Equals(GameMode.halloween))
                currentBackGroundColor = Controller.Instance.backGroundColors[Controller.halloweenModeID];
        }
        catch
        {
            currentBackGroundColor = Controller.Instance.backGroundColors[0];
        }

        backGroundImage.color = currentBackGroundColor;

    }


    public void BackToTop()
    {
        FireBaseManager.Instance.LogTopPress();
        StartCoroutine(ToTop());
    }

    public void GoToBottom()
    {
        FireBaseManager.Instance.LogBottomPress();
        StartCoroutine(ToBottom());
    }

    public void ToCurrent()
    {
        FireBaseManager.Instance.LogToCurrentPress();
        StartCoroutine(ToCurrentLevel());
    }


    /// <summary>
    /// Moves the list 30% of the way to the top each frame. A held mouse button or touch ends the
    /// coroutine at once, so a drag takes over without a fight.
    /// </summary>
    IEnumerator ToTop()
    {
        while (menuHolderTransform.localPosition.y > 1)
        {
            if (Input.GetMouseButton(0))
                yield break;
            menuHolderTransform.localPosition = Vector3.Lerp(menuHolderTransform.localPosition, Vector3.zero, .3f);
            yield return null;
        }
        menuHolderTransform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The local currentChapter is one-based, unlike the field. It is unlocked / perChapter + 1,
    /// clamped to 1..total chapters, and the target y is 360 + chapterHeight * (chapter - 1). For
    /// example, 25 unlocked, 10 per chapter and height 525 give chapter 3 and a target of 1410.
    /// </summary>
    IEnumerator ToCurrentLevel()
    {
        int currentChapter = Mathf.Clamp((PrefInfo.GetTotalUnlockedLevel(currentSelectedMode) / Controller.GetTotalLevelPerChapter(currentSelectedMode)) + 1, 1, Controller.GetTotalChapter(currentSelectedMode));

        float to = 360f + chapterHeight * (currentChapter-1);

        Vector3 toPos = new Vector3(menuHolderTransform.localPosition.x, to);

        while (Mathf.Abs(menuHolderTransform.localPosition.y - to) > 1)
        {
            if (Input.GetMouseButton(0))
                yield break;
            menuHolderTransform.localPosition = Vector3.Lerp(menuHolderTransform.localPosition, toPos, .2f);
            yield return null;
        }
        menuHolderTransform.localPosition = toPos;
    }

    /// <summary>
    /// Same target formula using the last chapter, with a slower 15% step.
    /// </summary>
    IEnumerator ToBottom()
    {
        int currentChapter = Controller.GetTotalChapter(currentSelectedMode);

        float to = 360f + chapterHeight * (currentChapter - 1);

        Vector3 toPos = new Vector3(menuHolderTransform.localPosition.x, to);

        while (Mathf.Abs(menuHolderTransform.localPosition.y - to) > 1)
        {
            if (Input.GetMouseButton(0))
                yield break;
            menuHolderTransform.localPosition = Vector3.Lerp(menuHolderTransform.localPosition, toPos, .15f);
            yield return null;
        }
        menuHolderTransform.localPosition = toPos;
    }

    /// <summary>
    /// In either branch, both the no-ads and premium buttons end up hidden; it also clears
    /// isClosing.
    /// </summary>
    public void Clean()
    {
        if (!PrefInfo.IsUsingAd())
        {
            noadButton.active = false;
            premiumButton.active = false;
        }
        else
        {
            noadButton.active = false;
            premiumButton.active = false;
        }
        isClosing = false;
    }

    /// <summary>
    /// Starts the slide-out only when the object is active.
    /// </summary>
    public void Hide()
    {
        if (gameObject.active)
        {
            isClosing = true;
            StartCoroutine(HideMenu());
        }
            
    }

    /// <summary>
    /// The object is activated first, since a coroutine cannot be started on an inactive object.
    /// </summary>
    public void Show()
    {
        Active();
        StartCoroutine(ShowMenu());
    }

    /// <summary>
    /// It lerps toward -550 but stops once past -500. The overshooting target lets the slide cross
    /// -500 in a finite number of frames instead of only approaching it. Then it snaps to -500 and
    /// deactivates the object.
    /// </summary>
    IEnumerator HideMenu()
    {

        Vector2 to = new Vector2(-550, 0);

        while (_transform.localPosition.x > -500)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition , to , .3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(-500, 0);
        Deactive();
        isClosing = false;


    }

    /// <summary>
    /// Slides in toward x 50 and snaps to 0 once past it, using the same overshoot. Only the first
    /// show waits two seconds and fetches remote data, logging any exception instead of aborting
    /// the slide.
    /// </summary>
    IEnumerator ShowMenu()
    {

        Vector2 from = new Vector2(-500, 0);
        Vector2 to = new Vector2(50, 0);
        _transform.localPosition = from;

        if (firstAppear)
        {
            yield return new WaitForSeconds(2);
            firstAppear = false;
            try
            {
                FireBaseManager.Instance.FetchData();
            }
            catch(Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        while (_transform.localPosition.x < 0)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, .3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(0, 0);

        title.active = true;

    }

    public void Active()
    {
        gameObject.SetActive(true);
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables back presses, then lets the SDK handle exit; when SDKExit returns false, the app
    /// quits directly.
    /// </summary>
    public void OnBack()
    {
        BackButton.Instance.canPress = true;
        if (!U8SDKInterface.Instance.SDKExit())
        {
            Application.Quit();
        }
    }


    public void Premium()
    {
        FireBaseManager.Instance.LogPressPremium();
    }

    /// <summary>
    /// CheckConnection and BuyNoAds are called back to back, without waiting for a result in
    /// between.
    /// </summary>
    public void RemoveAds()
    {
        MasterControl.Instance.CheckConnection();
        MasterControl.Instance.BuyNoAds();
    }

    public void ShowLeaderBoard()
    {
        MasterControl.Instance.CheckConnection();
        MasterControl.Instance.ShowLeaderBoard();
    }
}
