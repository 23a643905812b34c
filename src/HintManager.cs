/*
 * Keeps the player's hint and skip balances, saved through PrefInfo, and decides how each request
 * is paid for. UseHint is free when the level already counts as hinted. Otherwise it spends one
 * hint from the balance, and with an empty balance it falls back to a rewarded ad once the
 * cooldown has run out. UseSkip does the same without the free path. The Counter coroutine ticks
 * that cooldown once per second and writes the remaining time onto the buttons. OnHint and OnSkip
 * do the actual work, and GetMoreHint and GetMoreSkip credit the balances and refresh the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HintManager : MonoBehaviour
{
    public static HintManager Instance;
    /// <summary>
    /// Tổng số gợi ý hiện có của người chơi.
    /// </summary>
    public int totalHint;
    /// <summary>
    /// Tổng số bỏ qua hiện có của người chơi.
    /// </summary>
    public int totalSkip;

    /// <summary>
    /// LevelMap hiện tại tương ứng với level.
    /// </summary>
    LevelMap selectedLevelMap;
    /// <summary>
    /// Becomes true only once the cooldown has reached zero; Counter sets it every second.
    /// </summary>
    public bool canWatchAd;

    [SerializeField]
    private float adRegenerateTime = 3 * 60;

    [SerializeField]
    Text[] texts;
    [SerializeField]
    Image[] buttonPanels;
    [SerializeField]
    Sprite disableSprite;
    [SerializeField]
    Sprite disableSprite2;

    [SerializeField]
    float timer;

    List<string> defaultTexts = new List<string>();
    List<Sprite> defaultSprites = new List<Sprite>();
    public bool justWatchFreeHint;

    private void Start()
    {
        Instance = this;

        totalHint = PrefInfo.GetTotalHint();
        totalSkip = PrefInfo.GetTotalSkip();

        // Takes a snapshot of the texts and sprites set in the scene, so Counter can restore them
        // at the start of every tick.
        for (int i = 0; i < texts.Length; i++)
        {
            defaultTexts.Add(texts[i].text);
        }

        for (int i = 0; i < buttonPanels.Length; i++)
        {
            defaultSprites.Add(buttonPanels[i].sprite);
        }
        StartCoroutine(Counter());
    }

    public void ResetTimer()
    {
        timer = adRegenerateTime;
    }

    IEnumerator Counter()
    {
        for (; ; )
        {
            // Restoring first means the buttons return to their normal look as soon as the
            // cooldown ends or a balance becomes positive.
            for (int i = 0; i < texts.Length; i++)
            {
                buttonPanels[i].sprite = defaultSprites[i];
                texts[i].text = defaultTexts[i];
            }

            if (timer > 0)
            {
                canWatchAd = false;
                // The countdown is shown after decrementing: from 180 the first tick shows 179 as
                // "02:59", and 64 shows as "01:04". canWatchAd turns true only on the tick after
                // the timer reaches zero.
                timer -= 1;

                // Hint buttons show the countdown only when the saved hint balance is empty; the
                // same rule applies to the skip buttons below.
                if (PrefInfo.GetTotalHint() <= 0)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        buttonPanels[i].sprite = disableSprite;
                        texts[i].text = "0" + (int)timer / 60 + ":" + ((timer % 60 < 10) ? "0" : string.Empty) + timer % 60;
                    }
                }

                if (PrefInfo.GetTotalSkip() <= 0)
                {
                    for (int i = 3; i < 5; i++)
                    {
                        buttonPanels[i].sprite = disableSprite;
                        texts[i].text = "0" + (int)timer / 60 + ":" + ((timer % 60 < 10) ? "0" : string.Empty) + timer % 60;
                    }
                }

                texts[2].text = "0" + (int)timer / 60 + ":" + ((timer % 60 < 10) ? "0" : string.Empty) + timer % 60;
                // The ad button always shows the countdown and the second disabled sprite while
                // the cooldown runs.
                buttonPanels[2].sprite = disableSprite2;
            }
            else
            {
                canWatchAd = true;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public bool UseHint(LevelMap selectedLevelMap)
    {
        if (selectedLevelMap == null)
        {
            return false;
        }

        // The balance is reloaded from storage on each call rather than taken from the field.
        totalHint = PrefInfo.GetTotalHint();
        this.selectedLevelMap = selectedLevelMap;

        // A level already marked as hinted for this mode replays the hint without charging.
        // OnHint's result is ignored here and true is returned.
        if (PrefInfo.IsHintUsedForThisLevel(selectedLevelMap.levelData.level, GameController.Instance.selectedLevelData.mode))
        {
            OnHint();
            return true;
        }
        else
        {
            if (totalHint > 0)
            {
                // The balance is charged only if the hint was actually shown.
                if (OnHint(true))
                {
                    totalHint -= 1;
                    PrefInfo.SetTotalHint(totalHint);
                    return true;
                }
                else return false;
            }
            else
            {
                if (canWatchAd)
                {
                    MasterControl.Instance.CheckConnection();
                    // With no balance, a rewarded ad is started and the cooldown restarts; true is
                    // returned as soon as the ad is requested.
                    MasterControl.Instance.ShowRewardedAd(RewardType.Hint);
                    timer = adRegenerateTime;
                    return true;
                }
                else return false;
            }
        }
    }

    public bool OnHint(bool ad = false)
    {
        // The map is read again from the level generator, replacing whatever UseHint stored.
        selectedLevelMap = GameController.Instance.levelGenerator.selectedLevelMap;
        try
        {
            if (ad)
            {
                // In challenge mode each charged hint (ad == true) raises the per-level count of
                // hints taken.
                if (selectedLevelMap.levelData.mode.Equals(GameMode.challenge))
                {
                    int adHint = PrefInfo.GetLevelSingleHint(selectedLevelMap.levelData.level, selectedLevelMap.levelData.mode);
                    adHint = PrefInfo.SetLevelSingleHint(selectedLevelMap.levelData.level, selectedLevelMap.levelData.mode, adHint + 1);
                }
            }
            if (selectedLevelMap.ShowHint())
            {
                if (!selectedLevelMap.levelData.mode.Equals(GameMode.challenge))
                {
                    PrefInfo.SetLevelHint(selectedLevelMap.levelData.level, GameController.Instance.selectedLevelData.mode);
                }
                else if (selectedLevelMap.levelData.mode.Equals(GameMode.challenge))
                {
                    int CHint = PrefInfo.GetLevelSingleHint(selectedLevelMap.levelData.level, selectedLevelMap.levelData.mode);
                    // Challenge levels count as hinted only after enough hints. With
                    // GetHintCount() of 3, the level is marked once the count reaches 2, and from
                    // then on UseHint gives hints free. Non-challenge levels are marked on the
                    // first hint shown.
                    if (CHint >= selectedLevelMap.GetHintCount() - 1)
                    {
                        PrefInfo.SetLevelHint(selectedLevelMap.levelData.level, GameController.Instance.selectedLevelData.mode);
                    }

                }
                // Sound and analytics have separate guards, so a failure in either does not turn a
                // shown hint into a false result.
                try
                {
                    SoundManager.Instance.PlaySFX(SFX.hint);
                }
                catch
                {

                }
                try
                {
                    Debug.Log(selectedLevelMap.levelData.level);
                    FireBaseManager.Instance.LogUseHint(selectedLevelMap.levelData.level);
                }
                catch
                {
                    Debug.Log("ERROR FIREBASE");
                }
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        // Reached when ShowHint returns false or anything above throws.
        return false;
    }

    public void OnSkip()
    {
        selectedLevelMap = GameController.Instance.levelGenerator.selectedLevelMap;
        try
        {            
            // Skipping and logging have separate guards, so the analytics call runs even if the
            // skip throws.
            GameController.Instance.SkipLevel();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        try
        {
            FireBaseManager.Instance.LogUseSkip(selectedLevelMap.levelData.level);
        }
        catch
        {
            Debug.Log("ERROR FIREBASE");
        }
    }

    public bool UseSkip(LevelMap selectedLevelMap)
    {
        if (selectedLevelMap == null)
        {
            return false;
        }

        totalSkip = PrefInfo.GetTotalSkip();
        this.selectedLevelMap = selectedLevelMap;

        // There is no free path for skips: one is charged whenever the balance is positive, after
        // OnSkip runs, whatever OnSkip did.
        if (totalSkip > 0)
        {
            OnSkip();
            totalSkip -= 1;
            PrefInfo.SetTotalSkip(totalSkip);
            return true;
        }
        else
        {
            if (canWatchAd)
            {
                MasterControl.Instance.CheckConnection();
                MasterControl.Instance.ShowRewardedAd(RewardType.Skip);
                timer = adRegenerateTime;
                return true;
            }
            else return false;
        }
    }

    public void GetMoreHint(int total = 15)
    {
        // Adds to the balance, saves it and refreshes the hint and skip display; the default
        // grants 15.
        totalHint += total;
        PrefInfo.SetTotalHint(totalHint);
        GameController.Instance.ui.UpdateHintAndSkipInfo();
    }

    public void GetMoreSkip(int total = 10)
    {
        // Same as GetMoreHint for skips, with a default of 10.
        totalSkip += total;
        PrefInfo.SetTotalSkip(totalSkip);
        GameController.Instance.ui.UpdateHintAndSkipInfo();
    }
}
