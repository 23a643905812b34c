/*
 * Runs a level in which only blocks of one chosen type count. Each destroyed block of that type
 * reports a percentage that refreshes the requirement UI, and the level finishes once that
 * percentage reaches the target. A first-run tutorial shows the target in the type's colour.
 */
using UnityEngine;

/// <summary>
/// A level whose blocks go into the Collector: it ends when the pieces collected reach its percentage
/// of the mass of its block type.
/// </summary>
public class LevelMap_Mode2 : LevelMap
{
    [SerializeField]
    private int percent = 50;
    [SerializeField]
    private BlockType type;
    public float collectorSize;

    private float collected;

    public override void SetUp(LevelData levelData, IOnLevelFinished listenner)
    {
        // Cleared before base.SetUp so a previous run's tally never carries into the new one.
        collected = 0;
        base.SetUp(levelData, listenner);
    }

    protected override void ShowRequirement()
    {
        GameController.Instance.ui.SetRequirement_Mode2(currentCut, sliceCount, collected, percent, type, sliceLimit);
    }

    protected override void ShowTutorial()
    {
        if (PlayerPrefs.GetInt("IsMode2TutorialShown", 0) == 0)
        {
            PlayerPrefs.SetInt("IsMode2TutorialShown", 1);
            // BlockType.None uses the level's theme; any other type picks material (int)type - 1,
            // so a type whose value is 3 uses themeMaterials[2].
            Color c = type.Equals(BlockType.None) ? Controller.Instance.themeMaterials[themeId].color : Controller.Instance.themeMaterials[(int)type - 1].color;
            Controller.Instance.messagePanel.SetUp(string.Empty, string.Empty, "...");
            Controller.Instance.messagePanel.Mode2Tut(percent, c);
            Controller.Instance.messagePanel.Active();
        }
    }

    public override void OnBlockDetroyed(Block block, float percent)
    {
        if (!block.type.Equals(type))
        {
            return;
        }
        // The parameter shadows the field: the reported value replaces the tally instead of adding
        // to it, and this.percent is the target.
        collected = percent;
        ShowRequirement();
        if (collected >= this.percent)
        {
            Finish();
        }
    }
}
