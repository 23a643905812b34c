/// <summary>
/// One link in the chain of ad providers that MasterAdsController holds.
/// </summary>
public interface IAdsController
{
    void Init(MasterAdsController ctr);

    bool ShowInterstitial();

    void ShowRewardedVideo();
}
