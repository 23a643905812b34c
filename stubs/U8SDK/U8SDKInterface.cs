// Stand-in for the U8SDK ad SDK: the interface the game calls and the SDK on the device. Nothing is shown;
// every call prints, and a rewarded video ends as a watched ad does.
using System;
using UnityEngine;

public abstract class U8SDKInterface
{
    static U8SDKInterface instance;

    public Action<string> OnCompleteCallback;
    public Action<string> OnIncompleteCallback;
    public Action<string> OnFailedToShowCallback;

    public static U8SDKInterface Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new U8SDKDevice();
            }
            return instance;
        }
    }

    public abstract void InitAds();
    public abstract void ShowBannerAds();
    public abstract void LoadBannerAds();
    public abstract void ShowInterstitialAds();
    public abstract void ShowIncentivizeAds();

    /// <summary>True when the SDK shows its own exit dialog; this one has none.</summary>
    public virtual bool SDKExit()
    {
        return false;
    }
}

/// <summary>The ad SDK on the device.</summary>
public class U8SDKDevice : U8SDKInterface
{
    public override void InitAds()
    {
        Debug.Log("[U8SDK] InitAds");
    }

    public override void ShowBannerAds()
    {
        Debug.Log("[U8SDK] ShowBannerAds");
    }

    public override void LoadBannerAds()
    {
        Debug.Log("[U8SDK] LoadBannerAds");
    }

    public override void ShowInterstitialAds()
    {
        Debug.Log("[U8SDK] ShowInterstitialAds");
    }

    /// <summary>The rewarded video: with no network it fails to show; otherwise it is watched to the end at once.</summary>
    public override void ShowIncentivizeAds()
    {
        Debug.Log("[U8SDK] ShowIncentivizeAds");
        Action<string> callback = Application.internetReachability == NetworkReachability.NotReachable ? OnFailedToShowCallback : OnCompleteCallback;
        if (callback != null)
        {
            callback("");
        }
    }

    public override bool SDKExit()
    {
        Debug.Log("[U8SDK] SDKExit: no exit dialog");
        return false;
    }
}
