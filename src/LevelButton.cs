/*
 * Drives one level tile on the level-select screen. SetUp reads the stored progress for a level
 * and redraws the tile only when its star count, unlock state or "latest" state has changed.
 * Active and Refresh decide whether this tile is the current level and, if it is, start a looping
 * pulse for it. Select hands an eligible tile to the listener that SetUp stored. Awake must run
 * before any of these, because it caches the transform, the scales and the corner color that Clean
 * and PopUp restore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Mix;
using DG.Tweening;
using System.Collections.Generic;

public class LevelButton : MonoBehaviour, IButtonSelectListenner, ICleanable
{

    [SerializeField] protected int level;
    [SerializeField] protected Image panel;
    [SerializeField] protected Image corner;
    [SerializeField] protected Sprite finishedSprite;
    [SerializeField] protected Sprite defaultSprite;
    [SerializeField] protected GameObject[] stars;
    [SerializeField] protected Text levelText;

    public LevelData levelData;
    public LevelButton next;
    protected IOnButtonSelected listenner;
    public bool isUnlocked, isSelected;
    public bool isLatest;

    protected Transform _transform;

    protected Vector3 defaultScale;
    protected Vector3 maxScale;
    protected Color defaultCornerColor;

    /// <summary>
    /// Starts at -1 so that the first SetUp sees a change whenever the stored star count is zero or
    /// more, and builds the tile.
    /// </summary>
    protected int totalStar = -1;
    public GameMode mode;

    protected bool isInit = false;

    public bool canReInit = true;

    private void Awake()
    {
        _transform = transform;
        defaultScale = _transform.localScale;
        // The pulse target is 0.1 larger in x and y, and z keeps its default.
        maxScale = defaultScale + new Vector3(0.1f, 0.1f);
        defaultCornerColor = corner.color;
    }

    public virtual void Active(int currentLevel = 1)
    {
        gameObject.SetActive(true);

        // Clamps the requested level to the mode's last level, so asking for level 101 in a
        // 100-level mode still selects the final tile.
        if (currentLevel > Controller.GetTotalLevel(mode))
        {
            currentLevel = Controller.GetTotalLevel(mode);
        }

        isSelected = currentLevel == level;
        if (isSelected)
        {
            if (gameObject.active)
            {
                StartCoroutine(PopUp());
            }
            // Stores this tile's transform in the menu's per-mode slot, which is indexed by the
            // mode's enum value.
            MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
        }
        else
        {
            _transform.localScale = defaultScale;
        }
    }

    public void Clean()
    {
        transform.localScale = defaultScale;
        if (panel.sprite != defaultSprite)
        {
            panel.sprite = defaultSprite;
        }
        panel.color = Color.gray;
        corner.color = defaultCornerColor;
        // Assumes at least three star objects, since fewer would throw an index error.
        for (int i = 0; i < 3; i++)
        {
            stars[i].SetActive(false);
        }
    }

    public virtual void UpdatePlayerPassed(string total) { }

    // called if local memory changed
    public virtual void SetUp(LevelData levelData, IOnButtonSelected listenner, Color color, GameMode mode)
    {
        
        // Also reads the unlock state of the previous level: "latest" is true for the stored
        // selected level or for the tile just after an unlocked level.
        int newTotalStar = PrefInfo.GetTotalStarForLevel(levelData.level, mode);
        bool newIsUnlocked = PrefInfo.IsThisLevelUnlocked(levelData.level, mode);
        bool newIsLatest = (PrefInfo.GetSelectedLevel(mode) == levelData.level ||
            PrefInfo.IsThisLevelUnlocked(levelData.level - 1, mode));
        
        // check change in memory, break if no change
        if (newTotalStar == totalStar && isUnlocked == newIsUnlocked && newIsLatest == isLatest)
        {
            // With no change, the tile keeps its old levelData, listener and mode as well as its
            // drawing, and canReInit tells callers that nothing was rebuilt.
            canReInit = false;
            return;
        }

        canReInit = true;
        totalStar = newTotalStar;
        isUnlocked = newIsUnlocked;
        isLatest = newIsLatest;
        // rebuild UI

        Clean();
        this.levelData = levelData;
        level = levelData.level;
        this.listenner = listenner;
        this.mode = mode;

        levelText.text = level.ToString();

        if (isUnlocked)
        {
            panel.color = color;

            if (panel.sprite != finishedSprite)
            {
                panel.sprite = finishedSprite;
            }
            panel.gameObject.SetActive(true);

            // Shows the first totalStar stars, and the rest stay hidden from Clean, so totalStar
            // must not exceed the star array length.
            for (int i = 0; i < totalStar; i++)
            {
                // Gives the zero-based chapter of the level. With 20 levels per chapter, level 25
                // gives 24 / 20 = 1, which picks the second medal color.
                int chapterId = (levelData.level - 1) / Controller.GetTotalLevelPerChapter(mode);
                stars[i].GetComponent<Image>().color = Controller.Instance.themeMedalColors[chapterId];
                stars[i].SetActive(true);
            }

        }
        else
        {
            // Uses the same test as newIsLatest: the next playable level keeps the mode color, and
            // every other locked level turns gray, corner included.
            if (PrefInfo.GetSelectedLevel(mode) == level || PrefInfo.IsThisLevelUnlocked(level - 1, mode))
            {

                if (panel.sprite != defaultSprite)
                {
                    panel.sprite = defaultSprite;
                }

                panel.color = color;

            }
            else
            {

                if (panel.sprite != defaultSprite)
                {
                    panel.sprite = defaultSprite;
                }

                panel.color = corner.color = Color.gray;
            }

            for (int i = 0; i < 3; i++)
            {
                stars[i].SetActive(false);
            }
        }

        isInit = true;
    }

    protected IEnumerator PopUp()
    {

        // Sets the fraction of the remaining gap closed each frame. At 0.25 a 0.1 gap falls below
        // 0.01 after 9 frames, while challenge mode's 0.05 needs 45.
        float speed = 0.25f;
        if (mode.Equals(GameMode.challenge))
        {
            speed = 0.05f;
        }

        // isSelected is checked only between full grow-and-shrink cycles, so clearing it ends the
        // pulse after the current cycle. Deactivating the object also stops the coroutine.
        while (isSelected)
        {
            while (_transform.localScale.x < maxScale.x - 0.01f)
            {
                _transform.localScale = Vector3.Lerp(_transform.localScale, maxScale, speed);
                yield return null;
            }
            _transform.localScale = maxScale;
            yield return new WaitForSeconds(0.1f);
            while (_transform.localScale.x > defaultScale.x + 0.01f)
            {
                _transform.localScale = Vector3.Lerp(_transform.localScale, defaultScale, speed);
                yield return null;
            }
            _transform.localScale = defaultScale;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual void Select()
    {
        // Accepts a tap only on an unlocked tile or on the next level to play; any other tile
        // ignores it.
        if (isUnlocked || PrefInfo.GetSelectedLevel(mode) == level || PrefInfo.IsThisLevelUnlocked(level - 1, mode))
        {
            // Cleared before notifying, so the pulse loop ends.
            isSelected = false;

            listenner.OnSelected(this);
        }
        else
        {
        }

    }

    public void Deactive()
    {
        gameObject.SetActive(false);
    }

    public void Hide()
    {
        Deactive();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void RefreshTimer(int timeLeft) { }

    // called every time panel show up
    public virtual void Refresh(int currentLevel)
    {

        // Runs the same selection logic as Active but without activating the object, so the pulse
        // starts only on tiles that are already active; inactive ones are only marked selected.
        if (currentLevel > Controller.GetTotalLevel(mode))
        {
            currentLevel = Controller.GetTotalLevel(mode);
        }

        isSelected = currentLevel == level;
        if (isSelected)
        {
            if (gameObject.active)
            {
                StartCoroutine(PopUp());
            }
            MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
        }
        else
        {
            _transform.localScale = defaultScale;
        }
    }




}
