using System;
using System.Collections;
using NTP;
using UnityEngine;

/// <summary>
/// The game's services in one place: the connection check, the real time, rewarded ads, the store,
/// the store and fan page links and the leaderboard.
/// </summary>
public class MasterControl : MonoBehaviour
{
    public static MasterControl Instance;

    static readonly string[] products = { "hint15", "skip10", "noads", "premium" };

    RewardType rewardType;

    void Awake()
    {
        Instance = this;
    }

    public IEnumerator checkInternetConnection(Action<bool> action)
    {
        yield return null;
        action(Application.internetReachability != NetworkReachability.NotReachable);
    }

    public IEnumerator GetRealTime(Action<DateTime> action)
    {
        yield return null;
        action(NetworkTime.GetInstance().GetCurrentTime());
    }

    public void CheckConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Controller.Instance.messagePanel.Connection();
            Controller.Instance.messagePanel.Active();
        }
    }

    public void ShowRewardedAd(RewardType type)
    {
        rewardType = type;
        FacebookManager.Instance.LogShowReward();
        MasterAdsController.Instance.ShowRewardedVideo();
    }

    public void OnRewardedAd()
    {
        switch (rewardType)
        {
            case RewardType.Hint:
                CountAd("adhint");
                HintManager.Instance.OnHint(true);
                break;
            case RewardType.Skip:
                CountAd("adskip");
                HintManager.Instance.OnSkip();
                break;
            case RewardType.FreeHint:
                GameController.Instance.ui.result.OnWatchAd();
                break;
        }
    }

    /// <summary>One more ad watched towards a pack; the ad timer starts again.</summary>
    void CountAd(string key)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
        HintManager.Instance.ResetTimer();
    }

    /// <summary>A pack for ten watched ads; below ten, one more ad when the ad timer allows it.</summary>
    public void BuyHint()
    {
        if (TakeTenAds("adhint"))
        {
            HintManager.Instance.GetMoreHint();
        }
        else if (HintManager.Instance.canWatchAd)
        {
            ShowRewardedAd(RewardType.Hint);
        }
    }

    public void BuySkip()
    {
        if (TakeTenAds("adskip"))
        {
            HintManager.Instance.GetMoreSkip();
        }
        else if (HintManager.Instance.canWatchAd)
        {
            ShowRewardedAd(RewardType.Skip);
        }
    }

    /// <summary>A pack costs ten watched ads: true, and they are spent, when there are ten.</summary>
    bool TakeTenAds(string key)
    {
        int ads = PlayerPrefs.GetInt(key, 0);
        if (ads < 10)
        {
            return false;
        }
        PlayerPrefs.SetInt(key, ads - 10);
        return true;
    }

    public void BuyNoAds()
    {
        Store.Purchase(products[2], OnNoAds);
    }

    public void Restore()
    {
        Store.Restore(OnNoAds);
    }

    void OnNoAds(bool paid)
    {
        if (paid)
        {
            PlayerPrefs.SetInt("UsingAd", 0);
            return;
        }
        Controller.Instance.messagePanel.SetUp("抱歉", "购买未完成", "稍后重试");
        Controller.Instance.messagePanel.Active();
    }

    public string GetPrice(int id)
    {
        return Store.GetPrice(products[id]);
    }

    public void ToStore()
    {
        Application.OpenURL(Controller.GetStoreLink());
    }

    public void ToFanpage()
    {
        FireBaseManager.Instance.LogToFanpage();
        Application.OpenURL(Controller.fanpageLink);
    }

    public void ShowLeaderBoard()
    {
        LeaderBoardManager.Instance.ShowLeaderBoardsUI();
    }
}
