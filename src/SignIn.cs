/*
 * Runs a seven-day sign-in reward panel whose progress is kept in PlayerPrefs. "SignIn" holds how
 * many days are claimed (0 to 7), and "SavedTime" and "SavedTime1" hold the dates when the next
 * claim opens and when an unclaimed streak resets. Active restores the button states through
 * SetState, then runs CheckTime, which queries GetNetworkTime before CompareGameTime because the
 * comparison reads the static local time that the query stores. CompareGameTime either starts the
 * countdown, which keeps the avaible flag false until it ends, or opens the claim, or resets the
 * streak. SignButtonTapped writes new dates, advances the state and grants that day's reward.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class SignIn : MonoBehaviour, OnBack
{
    [SerializeField]
    private Button firstDay;

    [SerializeField]
    private Button secondDay;

    [SerializeField]
    private Button thirdDay;

    [SerializeField]
    private Button forthDay;

    [SerializeField]
    private Button fifthDay;

    [SerializeField]
    private Button sixthDay;

    [SerializeField]
    private Button seventhDay;

    [SerializeField]
    private Text dateText;

    [SerializeField]
    private Sprite bg_finished;

    [SerializeField]
    private Sprite bg_finishing;

    [SerializeField]
    private Sprite bg_unfinish;

    /// <summary>
    /// Set by each GetNetworkTime call and read by CompareGameTime, so it must be refreshed before
    /// every comparison.
    /// </summary>
    public static DateTime local;

    public static string Local_st;

    /// <summary>
    /// Written only in GetNetworkTime's fallback path, with the device UTC time.
    /// </summary>
    public static DateTime InsteadLocalTime;

    public static string InsteadLocalTime_st;

    /// <summary>
    /// Cleared on every countdown tick and set again when the countdown ends or CompareGameTime
    /// finds the claim open; SignButtonTapped refuses claims while it is false.
    /// </summary>
    private bool avaible = true;

    /// <summary>
    /// Host queried over UDP port 123 by GetNetworkTime; only the first address returned by DNS is
    /// used.
    /// </summary>
    public static string TIME_SERVER_URL = "ntp7.aliyun.com";

    /// <summary>
    /// Results of DateTime.Compare of today's date against the open date and the reset date:
    /// negative, zero or positive.
    /// </summary>
    public static int Compare_1;

    public static int Compare_2;

    /// <summary>
    /// Remaining countdown seconds, decremented once per tick by countSecond.
    /// </summary>
    private int secondsLeft;

    /// <summary>
    /// Seconds from the current time until the stored open date, computed in CompareGameTime and
    /// handed to countSecond.
    /// </summary>
    private double secondsToOpen;

    public static SignIn Instance
    {
        get;
        set;
    }

    private void Awake()
    {
        // Only the first instance becomes the shared Instance; later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
        // A stored count of 7 means the streak is complete, so the countdown text is hidden from
        // the start.
        if (PlayerPrefs.GetInt("SignIn", 0) == 7)
        {
            this.dateText.gameObject.SetActive(false);
        }
    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        base.gameObject.active = false;
    }

    public void Active()
    {
        // Registers this panel as the BackButton target, so a back press reaches OnBack.
        BackButton.Instance.SetUp(this);
        base.gameObject.active = true;
        // Button states are restored from PlayerPrefs before the time check, so CompareGameTime's
        // reset can overwrite them when a day was missed.
        this.Init();
        base.StartCoroutine(this.CheckTime());
    }

    private IEnumerator CheckTime()
    {
        // A finished streak needs no time query.
        if (PlayerPrefs.GetInt("SignIn", 0) != 7)
        {
            // These two logging calls are what fetch the current time: each one stores
            // SignIn.local, which CompareGameTime then reads.
            UnityEngine.Debug.Log("dev:" + this.GetNetworkTime());
            UnityEngine.Debug.Log("dev " + this.GetNetworkTime().Date.ToString());
            this.CompareGameTime();
        }
        yield return null;
    }

    public void Init()
    {
        this.CheckSign();
    }

    public void Save()
    {
        CloudSavingController.Instance.LoginWithFB_CloudSave();
        this.Close();
    }

    public void Back()
    {
        base.GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose, 1f);
    }

    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1f);
        this.Back();
        BackButton.Instance.Back(false);
    }

    public void OnBack()
    {
        this.Back();
    }

    public void CheckSign()
    {
        // A missing key yields 0, which SetState treats as nothing claimed, so only the first
        // button is enabled.
        this.SetState(PlayerPrefs.GetInt("SignIn", 0));
    }

    public void SignButtonTapped(int day)
    {
        // While the countdown runs, a tap only shows when the next claim opens, read back from the
        // stored open date.
        if (!this.avaible)
        {
            DateTime dateTime = Convert.ToDateTime(PlayerPrefs.GetString("SavedTime", "11/30/2018 00:00:00 AM"));
            Controller.Instance.messagePanel.SetUp("抱歉", string.Format("将在{0}年{1}月{2}日开启", dateTime.Year, dateTime.Month, dateTime.Day), "稍后再来");
            Controller.Instance.messagePanel.Active();
            return;
        }
        // The next claim opens at midnight of the day after the network date, and the streak
        // lapses at midnight two days after. For example, a claim on the 10th stores the 11th and
        // the 12th. Calling GetNetworkTime here also refreshes SignIn.local for the
        // CompareGameTime call below.
        PlayerPrefs.SetString("SavedTime", this.GetNetworkTime().AddDays(1.0).Date.ToString());
        PlayerPrefs.SetString("SavedTime1", this.GetNetworkTime().AddDays(2.0).Date.ToString());
        this.SetState(day);
        // Recomputing right after saving finds today before the new open date and starts the
        // countdown, which locks further taps.
        this.CompareGameTime();
        // Days 1, 2, 3 and 5 give that many hints, day 4 gives 3 skips, day 6 gives 5 skips, and
        // day 7 sets the finished flag and hides the countdown text.
        switch (day)
        {
            case 1:
                this.GetHint(1);
                break;
            case 2:
                this.GetHint(2);
                break;
            case 3:
                this.GetHint(3);
                break;
            case 4:
                this.GetSkip(3);
                break;
            case 5:
                this.GetHint(5);
                break;
            case 6:
                this.GetSkip(5);
                break;
            case 7:
                PlayerPrefs.SetInt("SignInFinished", 1);
                Controller.Instance.messagePanel.SetUp("恭喜", "插屏广告已经移除\n开始玩游戏吧", "谢谢");
                Controller.Instance.messagePanel.Active();
                this.dateText.gameObject.SetActive(false);
                break;
        }
    }

    private void GetHint(int total)
    {
        string message = "给你" + total + "个提示道具";
        Controller.Instance.messagePanel.SetUp("恭喜", message, "谢谢");
        Controller.Instance.messagePanel.Active();
        HintManager.Instance.GetMoreHint(total);
    }

    private void GetSkip(int total)
    {
        string message = "给你" + total + "个跳过道具";
        HintManager.Instance.GetMoreSkip(total);
        Controller.Instance.messagePanel.SetUp("恭喜", message, "谢谢");
        Controller.Instance.messagePanel.Active();
    }

    /// <summary>
    /// The first switch makes the button after the last claimed day the current one (clickable,
    /// in-progress sprite) and stores day as progress; a value outside 1 to 7 only enables the
    /// first button and stores nothing. The second switch falls through with goto from day down to
    /// 1, giving each claimed button the finished sprite and disabling it. For example, day 3
    /// enables the fourth button and finishes the first three.
    /// </summary>
    public void SetState(int day)
    {
        switch (day)
        {
            case 7:
                this.seventhDay.GetComponent<Image>().sprite = this.bg_finished;
                PlayerPrefs.SetInt("SignIn", 7);
                break;
            case 6:
                this.seventhDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.seventhDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 6);
                break;
            case 5:
                this.sixthDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.sixthDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 5);
                break;
            case 4:
                this.fifthDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.fifthDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 4);
                break;
            case 3:
                this.forthDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.forthDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 3);
                break;
            case 2:
                this.thirdDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.thirdDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 2);
                break;
            case 1:
                this.secondDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.secondDay.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("SignIn", 1);
                break;
            default:
                this.firstDay.GetComponent<Image>().sprite = this.bg_finishing;
                this.firstDay.GetComponent<Button>().interactable = true;
                break;
        }
        switch (day)
        {
            case 7:
                this.seventhDay.GetComponent<Image>().sprite = this.bg_finished;
                this.seventhDay.GetComponent<Button>().interactable = false;
                goto case 6;
            case 6:
                this.sixthDay.GetComponent<Image>().sprite = this.bg_finished;
                this.sixthDay.GetComponent<Button>().interactable = false;
                goto case 5;
            case 5:
                this.fifthDay.GetComponent<Image>().sprite = this.bg_finished;
                this.fifthDay.GetComponent<Button>().interactable = false;
                goto case 4;
            case 4:
                this.forthDay.GetComponent<Image>().sprite = this.bg_finished;
                this.forthDay.GetComponent<Button>().interactable = false;
                goto case 3;
            case 3:
                this.thirdDay.GetComponent<Image>().sprite = this.bg_finished;
                this.thirdDay.GetComponent<Button>().interactable = false;
                goto case 2;
            case 2:
                this.secondDay.GetComponent<Image>().sprite = this.bg_finished;
                this.secondDay.GetComponent<Button>().interactable = false;
                goto case 1;
            case 1:
                this.firstDay.GetComponent<Image>().sprite = this.bg_finished;
                this.firstDay.GetComponent<Button>().interactable = false;
                break;
        }
    }

    public DateTime GetNetworkTime()
    {
        try
        {
            // A 48-byte NTP packet; the first byte is the client request header, and the same
            // buffer receives the reply.
            byte[] ntpData = new byte[48];
            ntpData[0] = 27;
            IPAddress[] addressList = Dns.GetHostEntry(SignIn.TIME_SERVER_URL).AddressList;
            IPEndPoint remoteEP = new IPEndPoint(addressList[0], 123);
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Receive waits at most 5000 ms; a timeout throws and lands in the catch fallback.
            socket.ReceiveTimeout = 5000;
            socket.Connect(remoteEP);
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
            // Reply bytes 40 to 43 are the big-endian whole seconds since 1900 of the server's
            // transmit timestamp, and bytes 44 to 47 are its 32-bit fraction.
            ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
            ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
            // The fraction is scaled by 1000/2^32 to get milliseconds; for example, a fraction of
            // 2147483648 adds 500 ms.
            ulong ms = intPart * 1000UL + fractPart * 1000UL / 4294967296UL;
            DateTime dateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Local).AddMilliseconds(ms);
            // The offset is looked up for the computed instant and added to turn the server time
            // into local clock time.
            TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
            SignIn.local = dateTime + utcOffset;
            SignIn.Local_st = SignIn.local.ToString();
            return SignIn.local;
        }
        catch
        {
            // Any failure in DNS, the socket or the receive falls back to the device clock,
            // converted the same way.
            SignIn.InsteadLocalTime = DateTime.UtcNow;
            TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
            SignIn.local = DateTime.UtcNow + utcOffset;
            SignIn.Local_st = SignIn.local.ToString();
            return SignIn.local;
        }
    }

    public void CompareGameTime()
    {
        if (PlayerPrefs.GetInt("SignIn", 0) == 7)
        {
            this.dateText.gameObject.SetActive(false);
            return;
        }
        DateTime openDate = Convert.ToDateTime(PlayerPrefs.GetString("SavedTime", "11/30/2018 00:00:00 AM"));
        DateTime resetDate = Convert.ToDateTime(PlayerPrefs.GetString("SavedTime1", "11/30/2018 00:00:00 AM"));
        // Only dates are compared, so the time of day is ignored. Before the open date, Compare_1
        // < 0; on the open date, Compare_1 >= 0 and Compare_2 < 0; on or after the reset date,
        // both are >= 0.
        SignIn.Compare_1 = DateTime.Compare(SignIn.local.Date, openDate.Date);
        SignIn.Compare_2 = DateTime.Compare(SignIn.local.Date, resetDate.Date);
        UnityEngine.Debug.Log(string.Concat(new object[]
        {
            "dev: comp:",
            SignIn.Compare_1,
            ":",
            SignIn.Compare_2,
            ":",
            SignIn.local.Date
        }));
        if (SignIn.Compare_1 < 0)
        {
            this.dateText.gameObject.SetActive(true);
            // Measured from the current time to midnight of the open date, so it is under one day
            // when the open date is tomorrow.
            this.secondsToOpen = (openDate - SignIn.local).TotalSeconds;
            // Stopping by name first keeps a single countdown running; coroutines started by name
            // can only be stopped by the same name.
            base.StopCoroutine("countSecond");
            base.StartCoroutine("countSecond");
            return;
        }
        // On the open day itself the claim is allowed and no countdown is shown.
        if (SignIn.Compare_1 >= 0 && SignIn.Compare_2 < 0)
        {
            this.dateText.gameObject.SetActive(false);
            this.avaible = true;
            return;
        }
        // Past the reset date the streak restarts: progress goes back to 0 and Reset redraws the
        // buttons.
        if (PlayerPrefs.GetInt("SignIn", 0) != 7)
        {
            this.avaible = true;
            PlayerPrefs.SetInt("SignIn", 0);
            this.dateText.gameObject.SetActive(false);
            this.Reset();
        }
    }

    /// <summary>
    /// Returns every button to the unclaimed sprite and disables it, except the first, which
    /// becomes the clickable current day.
    /// </summary>
    private void Reset()
    {
        this.seventhDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.seventhDay.GetComponent<Button>().interactable = false;
        this.sixthDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.sixthDay.GetComponent<Button>().interactable = false;
        this.fifthDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.fifthDay.GetComponent<Button>().interactable = false;
        this.forthDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.forthDay.GetComponent<Button>().interactable = false;
        this.thirdDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.thirdDay.GetComponent<Button>().interactable = false;
        this.secondDay.GetComponent<Image>().sprite = this.bg_unfinish;
        this.secondDay.GetComponent<Button>().interactable = false;
        this.firstDay.GetComponent<Image>().sprite = this.bg_finishing;
        this.firstDay.GetComponent<Button>().interactable = true;
    }

    private IEnumerator countSecond()
    {
        UnityEngine.Debug.Log("dev:" + this.secondsToOpen);
        // The int cast drops any fraction of a second.
        this.secondsLeft = (int)this.secondsToOpen;
        // Runs secondsLeft + 1 ticks, so 00:00:00 is shown before it ends. Each tick pads hours,
        // minutes and seconds to two digits; for example, 3725 seconds shows 01:02:05.
        while (this.secondsLeft >= 0)
        {
            int hours = this.secondsLeft / 3600;
            int minutes = this.secondsLeft % 3600 / 60;
            int seconds = this.secondsLeft % 3600 % 60;
            this.secondsLeft--;
            this.dateText.text = ((hours < 10) ? ("0" + hours) : (string.Empty + hours)) + ":" + ((minutes < 10) ? ("0" + minutes) : (string.Empty + minutes)) + ":" + ((seconds < 10) ? ("0" + seconds) : (string.Empty + seconds));
            // Set on every tick, so a claim stays locked for the whole countdown even if
            // CompareGameTime set the flag to true meanwhile.
            this.avaible = false;
            yield return new WaitForSeconds(1f);
        }
        // At the end the text hides and claims open without querying the time again.
        this.dateText.gameObject.SetActive(false);
        this.avaible = true;
        yield return null;
    }
}
