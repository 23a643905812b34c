using UnityEngine;

/// <summary>
/// Holds the chain of ad providers: an interstitial or rewarded video goes to the first link, which
/// hands it on to the next when it cannot show it.
/// </summary>
public class MasterAdsController : MonoBehaviour
{
    public static MasterAdsController Instance;

    IAdsController first;

    void Awake()
    {
        Instance = this;
        IronSourceAdManager ironSource = gameObject.AddComponent<IronSourceAdManager>();
        ironSource.Init(this);
        first = ironSource;
    }

    public bool ShowInterstitial()
    {
        return first.ShowInterstitial();
    }

    public void ShowRewardedVideo()
    {
        first.ShowRewardedVideo();
    }

    public void OnRewarded()
    {
        MasterControl.Instance.OnRewardedAd();
    }
}
