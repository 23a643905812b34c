/*
 * Each ad override only writes a log line naming itself, so calling InitAds, LoadBannerAds or any
 * Show method has no other effect.
 */
using UnityEngine;

public class SDKInterfaceDefault : U8SDKInterface
{
    public override void ShowInterstitialAds()
    {
        Debug.Log("Unity默认实现ShowInterstitialAds");
    }

    public override void ShowIncentivizeAds()
    {
        Debug.Log("Unity默认实现ShowIncentivizeAds");
    }

    public override void ShowBannerAds()
    {
        Debug.Log("Unity默认实现ShowBannerAds");
    }

	public override void LoadBannerAds()
	{
		Debug.Log("Unity默认实现LoadBannerAds");
	}

	public override void InitAds()
	{
		Debug.Log("Unity默认实现InitAds");
	}
}
