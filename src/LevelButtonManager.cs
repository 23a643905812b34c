/*
 * Builds and manages the level-select grid for every game mode, with one holder transform per
 * mode. Nothing exists until SetUp runs: its first call makes InitButtons instantiate chapter
 * headers and level tiles for all modes, chain each tile to the next one through its next field,
 * and record each holder's content height. Every SetUp call then pushes level data, colors and
 * current progress into the tiles. SetHolder slides the chosen mode's holder in and the others
 * out, then resizes the scroll content, and ShowChapter shows only a window of chapters around a
 * given one. Taps on tiles come back through OnSelected, which starts the game for that level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Mix;
using DG.Tweening;

public class LevelButtonManager : MonoBehaviour, ICleanable, IOnButtonSelected
{

    [SerializeField] private GameObject levelButtonPrefab;
    [SerializeField] private GameObject chapterPrefab;
    [SerializeField] private GameObject levelHardestButtonPrefab;
    [SerializeField] private GameObject levelDailyButtonPrefab;
    [SerializeField] private GameObject chapterLockPanelPrefab;
    [SerializeField] private GameObject themedLevelButtonPrefab;
    [SerializeField] private GameObject maskPrefab;


    /// <summary>
    /// The outer index is the GameMode value, and the inner lists are in level order, so element i
    /// holds level i + 1.
    /// </summary>
    [SerializeField] public List<List<LevelButton>> buttons;
    /// <summary>
    /// Filled only for hardest mode, with one panel per chapter in chapter order.
    /// </summary>
    public List<ChapterLockPanel> chapterLockPanels;
    [SerializeField] public List<List<ChapterInfo>> chapters;

    [SerializeField] private Transform[] holders;



    [SerializeField] private RectTransform _transform;

    [SerializeField] private Data[] data;

    [SerializeField] private LevelData lastSelectedLevel;

    private GameMode currentGameMode;

    /// <summary>
    /// Holds the content height per mode, as computed by the Init methods, and is used to size the
    /// scroll view whenever that mode is shown.
    /// </summary>
    private float[] modeHolderHeight;

    private int totalMode;

    private bool isInit = false;

    private bool firstAppear = true;

    private void Start()
    {
    }

    /// <summary>
    /// The flag makes every later call a no-op. holders must have at least TOTAL_MODE entries,
    /// indexed by GameMode value.
    /// </summary>
    private void InitButtons() // called once at the start of game
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        totalMode = Controller.TOTAL_MODE;
        buttons = new List<List<LevelButton>>();
        chapterLockPanels = new List<ChapterLockPanel>();
        chapters = new List<List<ChapterInfo>>();
        for (int i = 0; i < totalMode; i++)
        {
            buttons.Add(new List<LevelButton>());
            chapters.Add(new List<ChapterInfo>());

        }

        modeHolderHeight = new float[totalMode];

        // Each Init method fills the lists at its own mode's index, so the lists above must exist
        // first.
        InitNormalMode();
        InitHardestMode();
        InitDailyChallengeMode();
        InitHalloweenMode();

        // Holder 0 starts visible and every other holder starts hidden.
        holders[0].gameObject.SetActive(true);
        for (int i = 1; i < totalMode; i++)
        {
            holders[i].gameObject.SetActive(false);
        }

        currentGameMode = GameMode.normal;



        // fix scrollView height
        _transform.sizeDelta = new Vector2(170, Mathf.Abs(modeHolderHeight[(int)currentGameMode]) + 50);


        // Opens chapter 0's window, which for normal mode covers chapters 0 to 2.
        ShowChapter(0, (int)this.currentGameMode);
    }


    private void InitNormalMode()
    {
        Transform holder = holders[(int)GameMode.normal];
        // Layout per chapter: a header at x 0, a 45-unit step, rows of four tiles 60 apart
        // starting at x -4.4, rows 60 apart, and then 60 units of padding. With 20 levels per
        // chapter that comes to 45 + 5 × 60 + 60 = 405 units per chapter.
        float x = -4.1f;
        float y = 0;

        int totalChapter = Controller.GetTotalChapter(GameMode.normal);
        int columnCount = 4;
        int totalLevelPerChapter = Controller.GetTotalLevelPerChapter(GameMode.normal);
        int rowCount = totalLevelPerChapter / columnCount;

        List<ChapterInfo> chapterCurrentPosition = chapters[(int)GameMode.normal];

        List<LevelButton> buttonCurrentPosition = buttons[(int)GameMode.normal];

        for (int i = 0; i < totalChapter; i++)
        {

            GameObject obj = Instantiate(chapterPrefab, holder);
            x = 0f;
            Transform chapterTransform = obj.transform;
            chapterTransform.localPosition = new Vector3(x, y);

            ChapterInfo chapterInfo = obj.GetComponent<ChapterInfo>();
            // Normal mode colors each chapter from the matching theme material, so themeMaterials
            // needs one entry per chapter.
            chapterInfo.SetUp(i + 1, Controller.Instance.themeMaterials[i].color, GameMode.normal);
            chapterCurrentPosition.Add(chapterInfo);

            y -= 45f;


            for (int j = 0; j < rowCount; j++)
            {
                x = -4.4f; // update x position
                for (int k = 0; k < columnCount; k++)
                {
                    obj = Instantiate(levelButtonPrefab, holder);
                    Transform _transform = obj.transform;
                    _transform.localPosition = new Vector3(x, y);

                    LevelButton button = obj.GetComponent<LevelButton>();
                    chapterInfo.levels.Add(button);

                    // Links the previous tile to this one, which forms a single chain across
                    // chapters in level order.
                    if (buttonCurrentPosition.Count > 0)
                    {
                        buttonCurrentPosition[buttonCurrentPosition.Count - 1].next = button;
                    }
                    buttonCurrentPosition.Add(button);

                    // Tiles start inactive and are shown later through their chapter or through
                    // SetUp.
                    button.Deactive();

                    // x increase scale
                    x += 60f;
                    // Stops at the mode's total level count, even in the middle of a row. The row
                    // break below then skips that row's 60-unit step, but the chapter padding is
                    // still applied.
                    if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.normal))
                    {
                        break;
                    }
                }
                if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.normal))
                {
                    break;
                }
                y -= 60f; // update y position
            }

            #region Chapter Padding

            y -= 60f; // update y position

            #endregion
            if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.normal))
            {
                break;
            }
        }

        // mask
        for (int i = 0; i < totalChapter; i++)
        {
            // Adds one mask for each chapter index from 16 upward, each placed 525 units further
            // up than the previous one, relative to the prefab's own position.
            if (i >= 16)
            {
                GameObject obj = Instantiate(maskPrefab, holder);
                obj.transform.localPosition += new Vector3(0, (i - 16) * 525, 0); ;
            }
        }

        // The height is the absolute value of the last y plus a 10-unit margin.
        modeHolderHeight[(int)GameMode.normal] = Mathf.Abs(y) + 10;
    }

    private void InitHardestMode()
    {
        Transform holder = holders[(int)GameMode.hardest];
        float x = -4.1f;
        float y = 0;

        int totalChapter = Controller.GetTotalChapter(GameMode.hardest);
        // Uses three columns 80 apart instead of four columns 60 apart.
        int columnCount = 3;
        int totalLevelPerChapter = Controller.GetTotalLevelPerChapter(GameMode.hardest);
        int rowCount = totalLevelPerChapter / columnCount;

        List<ChapterInfo> chapterCurrentPosition = chapters[(int)GameMode.hardest];

        List<LevelButton> buttonCurrentPosition = buttons[(int)GameMode.hardest];


        for (int i = 0; i < totalChapter; i++)
        {

            GameObject obj = Instantiate(chapterPrefab, holder);
            x = 0f;
            Transform chapterTransform = obj.transform;
            chapterTransform.localPosition = new Vector3(x, y);

            ChapterInfo chapterInfo = obj.GetComponent<ChapterInfo>();
            chapterInfo.SetUp(i + 1, Controller.Instance.GetThemeColor(GameMode.hardest), GameMode.hardest);
            chapterCurrentPosition.Add(chapterInfo);



            // Each hardest chapter also gets a lock panel at the header position. The panel takes
            // the zero-based chapter index, while the header takes i + 1.
            GameObject obj2 = Instantiate(chapterLockPanelPrefab, holder);
            x = 0f; // update x position
            Transform _transform2 = obj2.transform;
            _transform2.localPosition = new Vector3(x, y);

            ChapterLockPanel chapterLockPanel = obj2.GetComponent<ChapterLockPanel>();
            chapterLockPanel.SetUp(i, GameMode.hardest);
            chapterLockPanels.Add(chapterLockPanel);

            y -= 45f;

            for (int j = 0; j < rowCount; j++)
            {
                x = -4.4f; // update x position
                for (int k = 0; k < columnCount; k++)
                {
                    obj = Instantiate(levelHardestButtonPrefab, holder);
                    Transform _transform = obj.transform;
                    _transform.localPosition = new Vector3(x, y);

                    LevelButton button = obj.GetComponent<LevelButton>();
                    chapterInfo.levels.Add(button);

                    if (buttonCurrentPosition.Count > 0)
                    {
                        buttonCurrentPosition[buttonCurrentPosition.Count - 1].next = button;
                    }
                    buttonCurrentPosition.Add(button);

                    button.Deactive();

                    // x increase scale
                    x += 80f; // update x position

                    if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.hardest))
                    {
                        break;
                    }
                }
                if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.hardest))
                {
                    break;
                }
                y -= 60f; // update y position
            }

            // Moved after the chapter's tiles so that it renders above them in the UI hierarchy.
            _transform2.SetAsLastSibling();
            #region Chapter Padding

            y -= 60f; // update y position

            #endregion

            if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.hardest))
            {
                break;
            }
        }

        modeHolderHeight[(int)GameMode.hardest] = Mathf.Abs(y) + 10;
    }

    private void InitDailyChallengeMode()
    {
        Transform holder = holders[(int)GameMode.challenge];
        float x = 0;
        float y = 0;

        int totalChapter = Controller.GetTotalChapter(GameMode.challenge);
        // Uses two wide columns 143.5 apart starting at x 12.4, with rows 75 apart.
        int columnCount = 2;
        int totalLevelPerChapter = Controller.GetTotalLevelPerChapter(GameMode.challenge);
        int rowCount = totalLevelPerChapter / columnCount;

        List<ChapterInfo> chapterCurrentPosition = chapters[(int)GameMode.challenge];

        List<LevelButton> buttonCurrentPosition = buttons[(int)GameMode.challenge];


        for (int i = 0; i < totalChapter; i++)
        {

            GameObject obj = Instantiate(chapterPrefab, holder);
            x = 0f;
            Transform chapterTransform = obj.transform;
            chapterTransform.localPosition = new Vector3(x, y);

            ChapterInfo chapterInfo = obj.GetComponent<ChapterInfo>();
            chapterInfo.SetUp(i + 1, Controller.Instance.GetThemeColor(GameMode.challenge), GameMode.challenge);
            // Only challenge chapters get Notify at build time.
            chapterInfo.Notify();
            chapterCurrentPosition.Add(chapterInfo);

            y -= 45f;


            for (int j = 0; j < rowCount; j++)
            {
                x = 12.4f; // update x position
                for (int k = 0; k < columnCount; k++)
                {
                    obj = Instantiate(levelDailyButtonPrefab, holder);
                    Transform _transform = obj.transform;
                    _transform.localPosition = new Vector3(x, y);

                    LevelButton button = obj.GetComponent<LevelButton>();
                    chapterInfo.levels.Add(button);

                    if (buttonCurrentPosition.Count > 0)
                    {
                        buttonCurrentPosition[buttonCurrentPosition.Count - 1].next = button;
                    }
                    buttonCurrentPosition.Add(button);

                    button.Deactive();

                    // x increase scale
                    x += 143.5f; // update x position
                    if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.challenge))
                    {
                        break;
                    }
                }
                if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.challenge))
                {
                    break;
                }
                y -= 75f; // update y position
            }

            #region Chapter Padding

            y -= 60f; // update y position

            #endregion
            if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.challenge))
            {
                break;
            }
        }
        modeHolderHeight[(int)GameMode.challenge] = Mathf.Abs(y) + 10;
    }

    private void InitHalloweenMode()
    {
        Transform holder = holders[(int)GameMode.halloween];
        float x = -4.1f; // update x position
        float y = 0;

        int totalChapter = Controller.GetTotalChapter(GameMode.halloween);
        int columnCount = 4;
        int totalLevelPerChapter = Controller.GetTotalLevelPerChapter(GameMode.halloween);
        int rowCount = totalLevelPerChapter / columnCount;

        List<ChapterInfo> chapterCurrentPosition = chapters[(int)GameMode.halloween];

        List<LevelButton> buttonCurrentPosition = buttons[(int)GameMode.halloween];

        for (int i = 0; i < totalChapter; i++)
        {

            GameObject obj = Instantiate(chapterPrefab, holder);
            x = 0f; // update x position
            Transform chapterTransform = obj.transform;
            chapterTransform.localPosition = new Vector3(x, y);

            ChapterInfo chapterInfo = obj.GetComponent<ChapterInfo>();
            chapterInfo.SetUp(i + 1, Controller.Instance.GetThemeColor(GameMode.halloween), GameMode.halloween);
            chapterCurrentPosition.Add(chapterInfo);


            y -= 45f;

            for (int j = 0; j < rowCount; j++)
            {
                x = -4.4f; // update x position
                for (int k = 0; k < columnCount; k++)
                {
                    // Same layout as normal mode, but with the themed tile prefab and a single
                    // theme color for the whole mode.
                    obj = Instantiate(themedLevelButtonPrefab, holder);
                    Transform _transform = obj.transform;
                    _transform.localPosition = new Vector3(x, y);

                    LevelButton button = obj.GetComponent<LevelButton>();
                    chapterInfo.levels.Add(button);

                    if (buttonCurrentPosition.Count > 0)
                    {
                        buttonCurrentPosition[buttonCurrentPosition.Count - 1].next = button;
                    }
                    buttonCurrentPosition.Add(button);

                    button.Deactive();

                    // x increase scale
                    x += 60f; // update x position
                    if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.halloween))
                    {
                        break;
                    }
                }
                if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.halloween))
                {
                    break;
                }
                y -= 60f; // update y position
            }

            #region Chapter Padding

            y -= 60f; // update y position
            #endregion
            if (buttonCurrentPosition.Count >= Controller.GetTotalLevel(GameMode.halloween))
            {
                break;
            }
        }

        modeHolderHeight[(int)GameMode.halloween] = Mathf.Abs(y) + 10;
    }

    IEnumerator HideHolder(Transform _transform)
    {
        // The target -405 lies past the -400 stop test, so closing 30% of the gap each frame
        // finishes in a finite number of frames; starting from 0, the first frame reaches -121.5.
        // The holder then snaps to -400 and is deactivated.
        Vector2 to = new Vector2(-405, 0);
        while (_transform.localPosition.x > -400)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(-400, 0);
        _transform.gameObject.SetActive(false);
    }

    IEnumerator ShowHolder(Transform _transform)
    {
        // Activated first so the slide is visible. It starts at x 400 and eases toward -5, stops
        // once x reaches 0 or less, and then snaps to exactly 0.
        _transform.gameObject.SetActive(true);
        Vector2 from = new Vector2(400, 0);
        Vector2 to = new Vector2(-5, 0);
        _transform.localPosition = from;
        while (_transform.localPosition.x > 0)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(0, 0);
    }

    public void SetHolder(GameMode mode)
    {
        currentGameMode = mode;

        // Every holder other than the chosen one runs HideHolder, including holders that are
        // already hidden.
        for (int i = 0; i < holders.Length; i++)
        {
            if (i != (int)mode)
            {
                StartCoroutine(HideHolder(holders[i]));
            }
        }

        StartCoroutine(ShowHolder(holders[(int)mode]));

        // adjust height of scrollview
        _transform.sizeDelta = new Vector2(170, Mathf.Abs(modeHolderHeight[(int)mode]) + 50);

        // Resets the chapter window to the start of the new mode.
        ShowChapter(0, (int)mode);
    }

    /// <summary>
    /// Expects one Data entry per mode, indexed by GameMode value, and the first call also builds
    /// the grid.
    /// </summary>
    public void SetUp(Data[] data)
    {
        InitButtons();

        this.data = data;
        for (int i = 0; i < totalMode; i++)
        {
            int chapterId = 0;
            // Sets the level to mark as selected, which is one past the number unlocked: for
            // example, 7 unlocked levels make level 8 pulse.
            int currentUnlockLevel = PrefInfo.GetTotalUnlockedLevel((GameMode)i) + 1;
            int totalLevelPerChapter = Controller.GetTotalLevelPerChapter((GameMode)i);
            // Assumes each mode's data has no more entries than tiles were built for it, because
            // buttons[i][i1] is indexed directly.
            for (int i1 = 0; i1 < data[i].Count(); i1++)
            {

                LevelButton button = buttons[i][i1];
                int level = i1 + 1;
                // With 20 levels per chapter, index 24 is level 25 in chapter 1.
                chapterId = (level - 1) / totalLevelPerChapter;

                if (i == (int)GameMode.normal)
                {
                    // Normal mode colors each tile by its chapter, while other modes use one color
                    // for the whole mode.
                    button.SetUp(data[i].Get(level), this, Controller.Instance.GetThemeColor(chapterId, GameMode.normal), (GameMode)i);
                }
                else
                {
                    button.SetUp(data[i].Get(level), this, Controller.Instance.GetThemeColor((GameMode)i), (GameMode)i);
                }

                // Only tiles in a showing chapter are activated, but Refresh still runs for every
                // tile so that isSelected and the scale stay current.
                if (chapters[i][chapterId].isShowing)
                    button.Active(currentUnlockLevel);


                button.Refresh(currentUnlockLevel);
            }
        }

        // Ends by calling Clean on every chapter of every mode.
        Clean();
    }

    public void Clean()
    {
        for (int i = 0; i < totalMode; i++)
        {
            for (int j = 0; j < chapters[i].Count; j++)
            {
                chapters[i][j].Clean();
            }
        }
    }

    public void ShowChapter(int chapter, int mode = 0)
    {
        // Normal mode shows chapters chapter - 1 through chapter + 2, and other modes widen both
        // ends by 2. So chapter 0 shows indices 0 to 2 in normal mode and 0 to 4 elsewhere.
        int chapterRange = (mode == (int)GameMode.normal) ? 0 : 2;

        int currentLevel = PrefInfo.GetSelectedLevel((GameMode)mode);

        for (int i = 0; i < chapters[mode].Count; i++)
        {
            if (i >= chapter - 1 - chapterRange &&
                i <= chapter + 2 + chapterRange)
            {
                // Chapters inside the window get the stored selected level, and all others hide
                // their tiles.
                chapters[mode][i].ShowAll(currentLevel);
            }
            else
            {
                chapters[mode][i].HideAll();
            }
        }
    }

    public void OnSelected(IButtonSelectListenner obj)
    {
        // Throws InvalidCastException if the object is not a LevelButton.
        LevelButton button = (LevelButton)obj;

        // The level is kept in lastSelectedLevel before the game is started with it.
        lastSelectedLevel = button.levelData;

        Controller.Instance.ActiveGame(lastSelectedLevel);

    }

    public void RefreshButtons(GameMode mode)
    {
        Debug.Log("REFRESH: " + mode.ToString());
        List<LevelButton> _holder = buttons[(int)mode];
        // Uses the same selected level as SetUp, one past the unlocked count. Refresh alone does
        // not redraw stars or unlock state.
        int currentUnlockLevel = PrefInfo.GetTotalUnlockedLevel(mode) + 1;
        for (int i = 0; i < _holder.Count; i++)
        {
            LevelButton button = _holder[i];
            button.Refresh(currentUnlockLevel);
        }
    }

    public void RefreshChapterLockPanels()
    {
        // Re-runs each panel's SetUp. Among panels whose Check passes for the normal-mode unlocked
        // count, only the first gets NormalModeButton(true) and later ones get false; panels that
        // fail Check are left as SetUp set them.
        int currentTotalUnLockedNormalLevel = PrefInfo.GetTotalUnlockedLevel(GameMode.normal);
        bool isFirstOutsideNormalMode = false;
        for (int i = 0; i < chapterLockPanels.Count; i++)
        {
            chapterLockPanels[i].SetUp(i, GameMode.hardest);
            if (chapterLockPanels[i].Check(currentTotalUnLockedNormalLevel))
            {
                if (!isFirstOutsideNormalMode)
                {
                    chapterLockPanels[i].NormalModeButton(true);
                    isFirstOutsideNormalMode = true;
                }
                else
                {
                    chapterLockPanels[i].NormalModeButton(false);
                }
            }
        }
    }
}
