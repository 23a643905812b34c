/*
 * Drives a rating popup that opens either as an exit prompt or straight into a star rating, and
 * registers with BackButton while shown. Active resets stars, toggles and labels each time it
 * opens. SelectStar records the choice, and Submit then sends five-star ratings to the store
 * through OpenRate and lower ones to the feedback panel, whose toggles SubmitReview logs. OpenRate
 * stamps openRateTime, and OnApplicationFocus reads it when the app regains focus to decide
 * whether the visit counts as a rating. Closing goes through Back's animator trigger and
 * BackButton.Back(false).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;


public class Rate : MonoBehaviour, OnBack
{

    [SerializeField] private Text exitText;
    [SerializeField] private Text rateText;
    private bool isTypeOfExit;

    [SerializeField] private Image[] stars;
    [SerializeField] private GameObject ratePanel;
    [SerializeField] private GameObject exitPanel;
    [SerializeField] private GameObject feedbackPanel;

    [SerializeField] private Image submitButtn;
    [SerializeField] private Image submitReviewBtn;

    [SerializeField] private Sprite selectedSprite;
    [SerializeField] private Sprite notSelectedSprite;

    [SerializeField] private Toggle[] toggles;
    private DateTime openRateTime;
    Color selectedCOlor = new Color(255f / 255f, 212f / 255f, 0f / 255f, 255f / 255f);
    Color notSelectedCOlor = new Color(0.6431373f, 0.6431373f, 0.6431373f);

    string[] rateTexts = new string[] { "BAD", "NOT THAT BAD", "NOT THAT GOOD", "OK", "EXCELLENT!!!" };

    
    /// <summary>
    /// -1 means no star has been chosen, and Submit does nothing while it stays -1.
    /// </summary>
    int selectedIndex = -1;

    void Start()
    {


    }


    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    /// <summary>
    /// Resets the popup for a fresh showing. isTypeOfExit picks the exit panel first (true) or the
    /// rating panel directly (false), and it also decides what Quit does later.
    /// </summary>
    public void Active(bool isTypeOfExit = true)
    {

        SoundManager.Instance.PlaySFX(SFX.popUpOpen);

        BackButton.Instance.SetUp(this);
        gameObject.active = true;
        feedbackPanel.active = false;

        try
        {
            // SelectStar(-1) greys every star because its first loop runs zero times, and its text
            // lookup at index -1 throws, which its own catch swallows. It also sets the submit
            // sprite to selected, so the next line must follow to show submit as not yet enabled.
            SelectStar(-1);
            submitButtn.sprite = notSelectedSprite;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        foreach(var t in toggles)
        {
            t.isOn = false;
        }

        rateText.text = "评分!";
        submitReviewBtn.sprite = notSelectedSprite;

        selectedIndex = -1;
        // default(DateTime) is the marker that OnApplicationFocus treats as the store not having
        // been opened yet.
        openRateTime = default(DateTime);

        this.isTypeOfExit = isTypeOfExit;
        if (isTypeOfExit)
        {
            exitText.text = "退出";

            exitPanel.active = true;
            ratePanel.active = false;
        }
        else
        {
            exitText.text = "不了";

            exitPanel.active = false;
            ratePanel.active = true;


        }

    }

    public void Back()
    {

        GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose);
    }

    public bool IsActive()
    {
        return gameObject.active;
    }

    public void OnBack()
    {
        Back();
    }


    public void Close()
    {
        if (IsActive())
        {

            SoundManager.Instance.PlaySFX(SFX.clickSFX);

            Back();
            BackButton.Instance.Back(false);

        }

    }

    public void Quit()
    {
        if (isTypeOfExit)
        {
            Application.Quit();
        }
        else
        {
            Close();
        }
        
    }

    /// <summary>
    /// Only switches the submit-review button to its selected look; SubmitReview reads the toggles
    /// themselves.
    /// </summary>
    public void Review(int option)
    {
        submitReviewBtn.sprite = selectedSprite;

    }

    public void SubmitReview()
    {
        
        try
        {
            // Logs the index of every toggle that is on, so several choices can be reported at
            // once. An exception stops the loop silently, and the thank-you message still appears.
            for (int i = 0; i < toggles.Length; i++)
            {
                Toggle t = toggles[i];

                if (t.isOn)
                {

                    FireBaseManager.Instance.LogReview(i);

                }


            }
        }
        catch
        {

        }

        Controller.Instance.messagePanel.SetUp("提交完成", "感谢你的反馈，\n你的反馈对我们来说非常重要！", "谢谢,\n<color=#FF5151><size=12>晨光游戏</size></color>");
        Controller.Instance.messagePanel.Active();

        StartCoroutine(WaitForMessage());


    }


    /// <summary>
    /// Polls once per frame until the message panel is hidden, then closes this popup.
    /// </summary>
    IEnumerator WaitForMessage()
    {

        GameObject o = Controller.Instance.messagePanel.gameObject;
        while (o.active)
        {
            yield return null;
        }

        Close();

    }

    public void RateUs()
    {
        OpenRate();
    }

    /// <summary>
    /// The index is 0-based: SelectStar(2) shows rateTexts[2], colours stars 0 to 2 yellow and the
    /// rest grey. An index past the last star would throw in the first loop.
    /// </summary>
    public void SelectStar(int index)
    {
        submitButtn.sprite = selectedSprite;

        selectedIndex = index;

        try
        {
            rateText.text = rateTexts[index];
        }
        catch
        {

        }
        

        for (int i = 0; i <= index; i++)
        {

            stars[i].color = selectedCOlor;

        }

        for (int i = index+1; i < stars.Length; i++)
        {

            stars[i].color = notSelectedCOlor;

        }

    }

    public void Submit()
    {

        if (selectedIndex != -1)
        {
            // Index 4, the fifth star, goes to the store, while indices 0 to 3 open the feedback
            // panel instead. The logged value is the 1-based star count.
            if (selectedIndex >= 4)
            {
                OpenRate();
            }
            else
            {
                feedbackPanel.active = true;
                ratePanel.active = false;
            }
            FireBaseManager.Instance.LogRateStar(selectedIndex + 1);
        }

        
    }

    public void OpenRate()
    {
        MasterControl.Instance.ToStore();
        // The time is stamped after the store is requested, so OnApplicationFocus can measure how
        // long the player was away.
        openRateTime = DateTime.Now;

    }


    void OnApplicationFocus(bool focus)
    {
        // Runs only after OpenRate has stamped a time. Returning in under 2 seconds, for example
        // after 1.5, just closes the popup. Returning after 2 seconds or more also saves the Rate
        // pref as 1 and shows a thank-you message.
        if (IsActive() && focus && openRateTime != default(DateTime))
        {

            if (DateTime.Now.Subtract(openRateTime).TotalSeconds < 2)
            {
                Close();
                
            }
            else
            {
                Close();
                PlayerPrefs.SetInt("Rate", 1);

                Controller.Instance.messagePanel.SetUp("感谢你的评分", "你的评分会帮助我们继续改进游戏", "...");
                Controller.Instance.messagePanel.Active();


            }

        }

        
    }

}
