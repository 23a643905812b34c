using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers a hardest-mode chapter until enough normal levels are unlocked.
/// </summary>
public class ChapterLockPanel : MonoBehaviour
{
    [SerializeField] Text text;
    // Its button presses MenuController.HotStart in the scene.
    [SerializeField] GameObject normalModeButton;

    int phase;
    GameMode mode;

    public void SetUp(int phase, GameMode mode)
    {
        this.phase = phase;
        this.mode = mode;
        text.text = "<size=15>在普通模式中\n通过 " + Controller.GetHardestLevelModeUnlockedLevel(phase) + " 关\n可以解锁该章节</size>";
    }

    // Shows the panel while the chapter is locked and says whether it is.
    public bool Check(int totalUnlockedNormalLevels)
    {
        bool locked = totalUnlockedNormalLevels < Controller.GetHardestLevelModeUnlockedLevel(phase);
        gameObject.SetActive(locked);
        return locked;
    }

    public void NormalModeButton(bool show)
    {
        normalModeButton.SetActive(show);
    }
}
