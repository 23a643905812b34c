/*
 * Runs the game screen: SetUp builds the level through the level generator and sizes the
 * collector, and Update turns a press-drag-release into one slice of the current level map. The
 * map reports completion through OnFinished, which stores medals and unlocks, then shows the
 * result. Retry and NextLevel ask Controller to prepare a game again and restart the stuck timer,
 * while Close returns to the menu. Clean must run when leaving a level so that no swipe, pending
 * result or panel outlives it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The game screen's world: sets up the selected level, takes the player's cuts, saves a finished
/// level and goes on to the next one.
/// </summary>
public class GameController : MonoBehaviour, IOnLevelFinished, ICleanable
{
    /// <summary>
    /// Block and LevelMap read this, so it is set in Awake, before their Start runs.
    /// </summary>
    public static GameController Instance;

    public GameUI ui;
    public LevelGenerator levelGenerator;
    [HideInInspector]
    public LevelData selectedLevelData;

    [SerializeField]
    private Collector collector;
    [SerializeField]
    private ConfirmPanel confirmPanel;
    /// <summary>Seconds on a level before the stuck panel offers help.</summary>
    [SerializeField]
    private float stuckTime = 60f;

    /// <summary>
    /// startPos is the world point where the press began; isCutting keeps Update tracking the drag
    /// after the press frame, until release.
    /// </summary>
    private Vector2 startPos;
    private bool isCutting;

    private void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>Also drops a result still to come and closes a shown one: the level is being left.</summary>
    public void Clean()
    {
        // Resetting isCutting first stops a swipe in progress from slicing the next level.
        isCutting = false;
        ui.StopWaitForResult();
        if (ui.result.gameObject.activeSelf)
        {
            ui.result.Back();
        }
        levelGenerator.Clean();
        collector.Clean();
        ui.Clean();
    }

    public void SetUp(LevelData levelData)
    {
        selectedLevelData = levelData;
        // The generator must run first, because the map it chooses is read right after.
        levelGenerator.SetUp(this, levelData);
        LevelMap levelMap = levelGenerator.selectedLevelMap;
        collector.selectedLevelMap = levelMap;
        if (levelMap is LevelMap_Mode2)
        {
            // Only Mode2 maps carry a collector size.
            collector.SetCollector(((LevelMap_Mode2)levelMap).collectorSize);
        }
        ui.SetUp(levelData);
        if (levelData.mode.Equals(GameMode.normal) && Controller.Instance.tutorialLevelList.Contains(levelData.level))
        {
            levelMap.ShowHint();
        }
    }

    private void Update()
    {
        // A press starts a swipe only while ui.canPress, but a swipe already started goes on to
        // its release either way.
        bool isStarting = Input.GetMouseButtonDown(0) && ui.canPress;
        if (!isStarting && !isCutting)
        {
            return;
        }
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (isStarting)
        {
            isCutting = true;
            startPos = pos;
            ui.startPosPointer.gameObject.SetActive(true);
            ui.endPosPointer.gameObject.SetActive(true);
        }
        // The pointers get local positions, while the slice itself uses world points.
        ui.UpdatePointer(transform.InverseTransformPoint(startPos), transform.InverseTransformPoint(pos));
        // On release the cut runs from the press point to the release point.
        if (!Input.GetMouseButton(0))
        {
            isCutting = false;
            ui.startPosPointer.gameObject.SetActive(false);
            ui.endPosPointer.gameObject.SetActive(false);
            levelGenerator.selectedLevelMap.Slice(startPos, pos);
        }
    }

    /// <summary>Between levels, an interstitial while ads are on (the sign-in calendar's seventh day removes them).</summary>
    public void CheckAd()
    {
        // Ads show only while PrefInfo allows them and the SignInFinished flag is still 0.
        if (PrefInfo.IsUsingAd() && PlayerPrefs.GetInt("SignInFinished", 0) == 0)
        {
            MasterAdsController.Instance.ShowInterstitial();
        }
    }

    public void CheckStuck()
    {
        StopWaitingForStuckHintPanel();
        // The coroutine is started by name so StopCoroutine by name can end it. Each call restarts
        // the full wait: with stuckTime 60, a call 10 seconds in pushes the hint to 60 seconds
        // after that call.
        StartCoroutine("WaitForStuck");
    }

    private IEnumerator WaitForStuck()
    {
        yield return new WaitForSeconds(stuckTime);
        ui.HintStuck();
    }

    public void StopWaitingForStuckHintPanel()
    {
        StopCoroutine("WaitForStuck");
    }

    public void Close()
    {
        StopWaitingForStuckHintPanel();
        Controller.Instance.PrepareMenu();
    }

    public void Retry()
    {
        Controller.Instance.PrepareGame(selectedLevelData);
        CheckStuck();
    }

    /// <summary>The next level; back to the menu after a mode's last level or a daily level (the next day's opens later).</summary>
    public void NextLevel()
    {
        LevelData next = selectedLevelData.next;
        // A challenge level always goes back to the menu, even when next is set.
        if (next == null || selectedLevelData.mode.Equals(GameMode.challenge))
        {
            Close();
            return;
        }
        Controller.Instance.PrepareGame(next);
        CheckStuck();
    }

    /// <summary>Passes the level without medals and goes on.</summary>
    public void SkipLevel()
    {
        // Pass(0) keeps any earlier medals, because Pass takes the maximum, and still unlocks the
        // level.
        Pass(0);
        NextLevel();
    }

    public void OnFinished(LevelMap levelMap, int totalStar = 0)
    {
        StopWaitingForStuckHintPanel();
        Pass(totalStar);
        ui.ShowResult(selectedLevelData.level, totalStar);
    }

    private void Pass(int totalStar)
    {
        int level = selectedLevelData.level;
        GameMode mode = selectedLevelData.mode;
        // A best of 3 stays 3 when the level is passed again with 2.
        PrefInfo.SetTotalStarForLevel(level, mode, Mathf.Max(totalStar, PrefInfo.GetTotalStarForLevel(level, mode)));
        FireBaseManager.Instance.LogLevelPassed(level, mode);
        FacebookManager.Instance.LogLevelEnd(level, mode);
        // A level already unlocked stops here, so replaying it repeats only the medals and
        // logging, never the unlock steps below.
        if (level <= PrefInfo.GetTotalUnlockedLevel(mode))
        {
            return;
        }
        PrefInfo.SetTotalUnlockedLevel(level, mode);
        if (mode.Equals(GameMode.challenge))
        {
            Controller.Instance.dailyChallengeManager.UnlockLevel(selectedLevelData);
        }
        // Checks the phase after the stored one: if GetHardestLevelModeUnlockedLevel returns 20
        // for it, a first pass of normal level 20 or later moves to that phase and opens the
        // confirm panel. At most one phase is gained per pass.
        int phase = PrefInfo.GetHardestModePhase() + 1;
        if (mode.Equals(GameMode.normal) && level >= Controller.GetHardestLevelModeUnlockedLevel(phase))
        {
            PrefInfo.SetHardestModePhase(phase);
            confirmPanel.SetUp(phase);
            confirmPanel.Active();
        }
    }
}
