/*
 * Maps levels to LevelMap objects already placed as children of per-mode holders, and activates
 * the one for the level being played. Init runs once, from the first SetUp, and takes child j of
 * each holder as level j + 1, assigning its theme and name. Each SetUp then deactivates the
 * previous map, sets up and activates the new one, and registers itself as that map's finish
 * listener. OnFinished passes the results on to the caller's listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour, ICleanable, IOnLevelFinished
{
    [SerializeField] private List<List<LevelMap>> levelMaps;
    [SerializeField] private Transform[] mapHolders;

    private IOnLevelFinished listenner;
    public LevelMap selectedLevelMap;
    public LevelData selectedLeveLData;
    private bool isInit = false;

    private List<int> levelCounts = new List<int>();

    private void Start()
    {
    }

    private void Init() // called once
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        levelMaps = new List<List<LevelMap>>();

        for (int i = 0; i < Controller.TOTAL_MODE; i++)
        {

            GameMode mode = (GameMode)i;
            // A value of -1 marks normal mode, whose maps take their theme from their zero-based
            // chapter; other modes use one fixed theme ID.
            int theme = -1;
            if (mode.Equals(GameMode.hardest))
            {
                theme = Controller.hardestModeID;
            }
            else if (mode.Equals(GameMode.challenge))
            {
                theme = Controller.dailyModeID;
            }
            else if (mode.Equals(GameMode.halloween))
            {
                theme = Controller.halloweenModeID;
            }

            List<LevelMap> _levelMaps = new List<LevelMap>();
            for (int j = 0; j < Controller.GetTotalLevel(mode); j++)
            {

                // Running out of children, or finding a child without a LevelMap, throws. The
                // catch ends that mode's list early, so it may hold fewer maps than the mode's
                // level count.
                try
                {
                    LevelMap levelMap = mapHolders[(int)mode].GetChild(j).GetComponent<LevelMap>();
                    if (theme == -1)
                        levelMap.themeId = j / Controller.GetTotalLevelPerChapter(mode);
                    else
                        levelMap.themeId = theme;
                    levelMap.name = Controller.chapterNames[(int)mode] + " " + (j + 1);
                    _levelMaps.Add(levelMap);
                }
                catch
                {
                    break;
                }
            }
            levelMaps.Add(_levelMaps);
        }
    }

    public void SetUp(IOnLevelFinished listenner, LevelData levelData) // called when active game and load data
    {

        Init();
        Clean();

        this.listenner = listenner;

        selectedLeveLData = levelData;
        // Levels are 1-based, and a level past the loaded maps throws here.
        selectedLevelMap = levelMaps[(int)levelData.mode][levelData.level - 1];
        selectedLevelMap.SetUp(levelData, this);
        selectedLevelMap.Active();
        if (selectedLevelMap.sliceLimit)
        {
            // The flag is written before the message is shown, so the tutorial appears at most
            // once for the stored preferences.
            if (PlayerPrefs.GetInt("IsSliceLitmitTutorialShown", 0) == 0)
            {
                PlayerPrefs.SetInt("IsSliceLitmitTutorialShown", 1);
                Controller.Instance.messagePanel.SetUp(string.Empty, string.Empty, "...");
                Controller.Instance.messagePanel.MaxSliceTUt(GameController.Instance.ui.currentCut, GameController.Instance.ui.maxCut);
                Controller.Instance.messagePanel.Active();
            }
        }
    }

    public void Clean()
    {
        // The reference is not cleared, so a second Clean deactivates the same map again.
        if (selectedLevelMap != null)
        {
            selectedLevelMap.Deactive();
        }
    }

    public void OnFinished(LevelMap levelMap, int totalStar = 0)
    {
        // Requires SetUp to have stored a listener first.
        listenner.OnFinished(levelMap, totalStar);
    }
}
