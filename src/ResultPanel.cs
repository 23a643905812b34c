/*
 * Shows the end-of-level result. SetUp picks a congratulation line from the star count, swaps
 * replay for a free-hint button on three stars and animates one medal per star. NextLevel and
 * Retry hand control to GameController and close the panel. When the finished level is the last of
 * a chapter, NextLevel first runs a coroutine that shows a chapter-complete message and advances
 * only after it is dismissed. canPress keeps those actions from running twice per showing, press
 * cuts the medal animation short, and Clean resets both.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField] Image[] medalImages;
    [SerializeField] Image[] medalImages2;

    [SerializeField] Text congratText;
    /// <summary>
    /// Set once the panel leaves, so that PrepareMedal stops popping medals.
    /// </summary>
    bool press;
    int currentLevel;

    [SerializeField] public GameObject replayButton;
    [SerializeField] public GameObject freeHintButton;
    [SerializeField] public GameObject freeHintNotify;
    [SerializeField] FacebookPanel fbPanel;

    /// <summary>
    /// Guards NextLevel and Retry so that a double tap, or a back press after a tap, does not
    /// advance twice; Clean resets it.
    /// </summary>
    bool canPress = true;

    /// <summary>
    /// Assumes medalImages2 holds at least three images, one per possible star.
    /// </summary>
    public void Clean()
    {
        canPress = true;
        press = false;

        for (int i = 0; i < 3; i++)
        {
            medalImages2[i].gameObject.SetActive(false);
            medalImages2[i].color = new Color(1f, 1f, 1f, 1f);

            medalImages2[i].transform.localScale = Vector3.one;

        }
    }


    public void WatchAdFreeHint()
    {

        if (HintManager.Instance.canWatchAd)
        {
            MasterControl.Instance.CheckConnection();
            FireBaseManager.Instance.LogFreeHint();
            MasterControl.Instance.ShowRewardedAd(RewardType.FreeHint);
        }
       
    }


    /// <summary>
    /// Clean runs first so that canPress is true again, which lets NextLevel go through even if it
    /// was already pressed before the reward.
    /// </summary>
    public void OnWatchAd()
    {
        Clean();
        HintManager.Instance.justWatchFreeHint = true;
        HintManager.Instance.ResetTimer();
        HintManager.Instance.GetMoreHint(1);

        NextLevel();
    }

    public void NextLevel()
    {
        if (!canPress)
        {
            return;
        }

        canPress = false;

        // This message does not stop the flow; the chapter check below still runs.
        if (GameController.Instance.selectedLevelData.mode == GameMode.normal && currentLevel >= 448)
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "后续关卡正在制作中\n敬请期待\n你可以先试试困难模式", "谢谢");
            Controller.Instance.messagePanel.Active();

        }

        // A level number that is a multiple of the chapter size ends a chapter. With 25 levels per
        // chapter, level 50 shows the chapter message, while level 51 advances directly.
        if (currentLevel % Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode) == 0)
        {

            StartCoroutine(WaitForMessage());

        }
        else
        {
            GameController.Instance.NextLevel();
            Close();
            press = true;

        }
    }

    /// <summary>
    /// Formats the colour as #RRGGBBAA for rich-text color tags.
    /// </summary>
    static string HexConverter(Color c)
    {
        return "#" + ColorUtility.ToHtmlStringRGBA(c);
    }

    IEnumerator WaitForMessage()
    {
        

       

        // Gives a 0-based chapter index. With 25 levels per chapter, level 50 gives (50-1)/25 = 1,
        // which is the second chapter.
        int chapter = (currentLevel - 1) / Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode);

        


        string chapterColor = "<color=" + HexConverter(Controller.Instance.themeMaterials[chapter].color) + ">" + Controller.Instance.themeMaterials[chapter].name + "</color>";

        GameMode currentMode = GameController.Instance.selectedLevelData.mode;

        // PrefInfo takes the 1-based chapter number, and the maximum is three medals per level.
        int totalMedal = PrefInfo.GetTotalStarForChapter(chapter + 1, GameController.Instance.selectedLevelData.mode);

        int totalMedalInThisChapter = Controller.GetTotalLevelPerChapter(GameController.Instance.selectedLevelData.mode) * 3;


        string s = string.Empty;

        try
        {
            // On the last chapter the greeting for the next chapter is skipped, leaving s empty.
            // The catch also swallows failures such as a missing theme entry for chapter + 1.
            if (chapter + 1 != Controller.GetTotalChapter(GameController.Instance.selectedLevelData.mode))
            {
                if (currentMode.Equals(GameMode.normal))
                {
                    s = "<size=12>欢迎来到</size> <size=18><color=" + HexConverter(Controller.Instance.themeMaterials[chapter + 1].color) + ">" + Controller.Instance.themeMaterials[chapter + 1].name + "</color></size><size=12>章节</size> ";
                }
                else if (currentMode.Equals(GameMode.hardest))
                {
                    s = "<size=12>欢迎来到</size><size=18><color=#F94141> 困难模式第 "+(chapter + 2)+" 章节</color></size>";
                }
                else if (currentMode.Equals(GameMode.halloween))
                {
                    s = "<size=12>Happy Halloween</size>";
                }
            }
             
        }
        catch
        {

        }

        SoundManager.Instance.PlaySFX(SFX.win, 0.5f);
        EffectManager.Instance.FireWork();

        if (currentMode.Equals(GameMode.normal))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=14>" + chapterColor + "章节</size> ，\n并拥有<size=18>" + totalMedal + "/" + totalMedalInThisChapter + " 个奖牌</size>", s);
        }
        else if (currentMode.Equals(GameMode.hardest))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=15><color=#F94141>困难模式第 " + (chapter + 1) + "</color>章节</size> ，\n并拥有<size=18>" + totalMedal + "/" + totalMedalInThisChapter + " MEDALS</size>", s);
        }
        else if (currentMode.Equals(GameMode.halloween))
        {
            Controller.Instance.messagePanel.SetUp("恭喜", "你完成了 <size=15><color=" + HexConverter(Controller.Instance.GetThemeColor(GameMode.halloween)) + ">HALLOWEEN " + (chapter + 1) + "</color></size> WITH\n<size=18>" + totalMedal + "/" + totalMedalInThisChapter + " MEDALS</size>", s);
        }

        Controller.Instance.messagePanel.Congrat();
        Controller.Instance.messagePanel.Active();
       
        GameObject messagePanel = Controller.Instance.messagePanel.gameObject;

        // Waits for the player to dismiss the message, then one extra frame, before loading the
        // next level.
        while (messagePanel.active)
        {
            yield return null;
        }

        yield return null;

       
        GameController.Instance.NextLevel();
        Close();
        press = true;
        
    }

    public void Retry()
    {
        if (!canPress)
        {
            return;
        }

        canPress = false;
        GameController.Instance.Retry();
        Close();
        press = true;
       

    }

    /// <summary>
    /// Clean runs first to hide medals left over from the previous showing.
    /// </summary>
    public void SetUp(int level, int totalStar)
    {

        Clean();

        int rand = Random.Range(0, 5);

        if (totalStar != 0)
        {
            try
            {
                // The row is the star count minus one, and the column is one of five random
                // variants. An out-of-range row falls back to the retry text.
                congratText.text = Controller.congratTexts[totalStar - 1, rand].ToUpper();
            }
            catch
            {
                congratText.text = "稍后再试试";
            }
        }
        else
        {
            congratText.text = "稍后再试试";
        }

        if (freeHintButton != null)
        {   
            // Three stars swap the replay button for the free-hint button. Both buttons stay as
            // they are when freeHintButton is unassigned.
            if (totalStar == 3)
            {
                freeHintButton.active = true;
                replayButton.active = false;
            }
            else
            {
                replayButton.active = true;
                freeHintButton.active = false;
            }
        }


        StartCoroutine(PrepareMedal(totalStar));

        currentLevel = level;
        fbPanel.Show();

    }

    /// <summary>
    /// Starts the medal at double size and fully transparent. Each frame moves scale and alpha 20%
    /// of the remaining way to normal, so scale goes 2, 1.8, 1.64 and so on. It falls below 1.02
    /// after about 18 frames, then snaps to the exact values.
    /// </summary>
    IEnumerator MedalPop(int i)
    {

        Transform medal = medalImages2[i].transform;
        Image image = medalImages2[i];
        medal.gameObject.active = true;
        Color c = image.color;
        c.a = 0;
        image.color = c;
        c.a = 1;

        medal.localScale = new Vector3(2, 2, 1);
        while (medal.localScale.x > 1.02f)
        {
            medal.localScale = Vector3.Lerp(medal.localScale, new Vector3(1, 1), 0.2f);
            image.color = Color.Lerp(image.color, c, 0.2f);
            yield return null;
        }
        medal.localScale = Vector3.one;
        c.a = 1;
        image.color = c;

    }

    IEnumerator PrepareMedal(int totalStar)
    {

        // The medal sounds are played as medal1, medal1+1 and medal1+2, so they must sit
        // consecutively in the SFX enum.
        int sfx = (int)SFX.medal1;
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < totalStar; i++)
        {
            SoundManager.Instance.PlaySFX((SFX)sfx, 0.3f);
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(MedalPop(i));
            sfx++;



            // The 0.3 s gap is counted with deltaTime so that press can be checked every frame and
            // stop the sequence.
            float timer = 0.3f;
            while (timer > 0)
            {
                if (press)
                {
                    yield break;
                }

                timer -= Time.deltaTime;
                yield return null;
            }



        }


    }

    void Start()
    {


    }


    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Active()
    {


        BackButton.Instance.SetUp(this);
        gameObject.active = true;


    }

    public void Back()
    {

        GetComponent<Animator>().SetTrigger("Close");
    }


    public void Close()
    {

        SoundManager.Instance.PlaySFX(SFX.clickSFX);

        Back();
        BackButton.Instance.Back(false);

    }

    /// <summary>
    /// A back press acts like the next-level button.
    /// </summary>
    public void OnBack()
    {
        NextLevel();
        Back();
    }

  




}
