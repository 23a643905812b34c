using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: its blocks, stars, star boxes, hints and mechanics lie under its map, which is copied
/// fresh each time the level is set up. The level ends when all its stars (or star boxes) have popped.
/// </summary>
public class LevelMap : MonoBehaviour
{
    [HideInInspector]
    public int themeId;
    [HideInInspector]
    public LevelData levelData;
    /// <summary>The cut target, or with sliceLimit the most cuts allowed.</summary>
    [SerializeField]
    protected int sliceCount = 1;
    public bool sliceLimit;
    public float mapSize;
    public Dictionary<BlockType, float> totalMass = new Dictionary<BlockType, float>();

    [SerializeField]
    private GameObject map;

    protected GameObject content;
    protected int currentCut;
    private IOnLevelFinished listenner;
    private List<Hint> hints = new List<Hint>();
    private int shownHints, currentStar, totalStar, currentBox, totalBox;
    private bool isFinished;

    public virtual void SetUp(LevelData levelData, IOnLevelFinished listenner)
    {
        this.levelData = levelData;
        this.listenner = listenner;
        currentCut = shownHints = currentStar = currentBox = 0;
        isFinished = false;
        if (content != null)
        {
            content.SetActive(false);
            Destroy(content);
        }
        content = Instantiate(map, transform);
        content.SetActive(true);
        hints = new List<Hint>(content.GetComponentsInChildren<Hint>(true));
        totalStar = content.GetComponentsInChildren<Star>(true).Length;
        totalBox = content.GetComponentsInChildren<StarBox>(true).Length;
    }

    public void Active()
    {
        gameObject.SetActive(true);
        Color c = Controller.Instance.themeMaterials[themeId].color;
        foreach (Star star in content.GetComponentsInChildren<Star>())
        {
            star.SetColor(c);
        }
        foreach (StarBox starBox in content.GetComponentsInChildren<StarBox>())
        {
            starBox.SetUp(this, c);
        }
        foreach (DeliverZone zone in content.GetComponentsInChildren<DeliverZone>())
        {
            zone.SetUp(c);
        }
        totalMass.Clear();
        foreach (Block block in content.GetComponentsInChildren<Block>())
        {
            totalMass[block.type] = (totalMass.ContainsKey(block.type) ? totalMass[block.type] : 0) + block.rigidbody.mass;
        }
        ShowRequirement();
        ShowTutorial();
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
    }

    protected virtual void ShowRequirement()
    {
        if (totalBox > 0)
        {
            GameController.Instance.ui.SetRequirement_Mode3(currentCut, sliceCount, currentBox, totalBox, sliceLimit);
        }
        else
        {
            GameController.Instance.ui.SetRequirement_Mode1(currentCut, sliceCount, currentStar, totalStar, sliceLimit);
        }
    }

    /// <summary>The first star level shows how to play, once.</summary>
    protected virtual void ShowTutorial()
    {
        if (totalStar > 0 && PlayerPrefs.GetInt("IsMode1TutorialShown", 0) == 0)
        {
            PlayerPrefs.SetInt("IsMode1TutorialShown", 1);
            Controller.Instance.messagePanel.SetUp(string.Empty, string.Empty, "...");
            Controller.Instance.messagePanel.Mode1Tut();
            Controller.Instance.messagePanel.Active();
        }
    }

    /// <summary>A swipe from a to b (world points): cuts every block it crosses.</summary>
    public bool Slice(Vector2 a, Vector2 b)
    {
        if (isFinished)
        {
            return false;
        }
        if (sliceLimit && currentCut >= sliceCount)
        {
            GameController.Instance.ui.MaxWarning();
            return false;
        }
        bool isCut = false;
        foreach (Block block in content.GetComponentsInChildren<Block>())
        {
            isCut |= block.Slice(a, b);
        }
        if (isCut)
        {
            currentCut++;
            SoundManager.Instance.PlaySFX(SFX.slice);
            ShowRequirement();
        }
        return isCut;
    }

    /// <summary>A star of the level has popped.</summary>
    public void Check()
    {
        currentStar++;
        ShowRequirement();
        if (currentStar >= totalStar)
        {
            Finish();
        }
    }

    public void OnStarBoxDestroyed(StarBox starBox)
    {
        currentBox++;
        ShowRequirement();
        if (currentBox >= totalBox)
        {
            Finish();
        }
    }

    public virtual void OnBlockDetroyed(Block block, float percent)
    {
    }

    /// <summary>Medals from the cuts against the target: within it 3, one over 2, more 1.</summary>
    protected void Finish()
    {
        if (isFinished)
        {
            return;
        }
        isFinished = true;
        int medals = currentCut <= sliceCount ? 3 : currentCut == sliceCount + 1 ? 2 : 1;
        listenner.OnFinished(this, medals);
    }

    public int GetHintCount()
    {
        return hints.Count;
    }

    /// <summary>Shows the next hint (in a challenge level, the ones bought so far) and moves the camera to it there.</summary>
    public bool ShowHint()
    {
        bool isChallenge = levelData.mode.Equals(GameMode.challenge);
        int index = isChallenge ? PrefInfo.GetLevelSingleHint(levelData.level, levelData.mode) : shownHints;
        if (index < 0 || index >= hints.Count)
        {
            return false;
        }
        for (int i = shownHints; i <= index; i++)
        {
            hints[i].Show();
        }
        shownHints = index + 1;
        if (isChallenge)
        {
            GameController.Instance.ui.SetCamera(hints[index].hintPosition);
        }
        return true;
    }
}
