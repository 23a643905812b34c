/*
 * Acts as one link in a chain of IAdsController objects. ShowInterstitial shows through
 * U8SDKInterface when ready, and otherwise hands the request to the controller set by SetNext.
 * Init stores the MasterAdsController that OnRewarded forwards to, so Init must run before
 * OnRewarded is called. The banner methods only log, and ShowBanner reports success purely from
 * PrefInfo.IsUsingAd.
 */
using UnityEngine;
public class IronSourceAdManager : MonoBehaviour,IAdsController {

	public MasterAdsController masterAdsController;

	public IAdsController next;

	[SerializeField] string apiKey = string.Empty;

	public void Init (MasterAdsController ctr)
	{
		masterAdsController = ctr;

		Debug.Log ("INIT IS ADS CONTROLLER");

		// Banner and interstitial setup is skipped when PrefInfo.IsUsingAd is false, but reward
		// setup runs in both cases.
		if (PrefInfo.IsUsingAd()) {
			LoadBannerEvents ();
			LoadInterstitialEvents ();

		}
		LoadRewardEvents ();
			
	}

	void OnApplicationPause(bool isPaused)
	{   	
	}

	public void LoadBanner()
	{
		Debug.Log ("LOAD BANNER IS ");
	}


	public void HideBanner()
	{
		Debug.Log ("HIDE BANNER IS ");
	}

	public bool ShowBanner()
	{
		if (PrefInfo.IsUsingAd()) {

			Debug.Log ("SHOW BANNER IS ");

			return true;
		}
		return false;
	}

	private void LoadBannerEvents()
	{
		Debug.Log ("BANNER EVNT IS 1");

		Debug.Log ("BANNER EVNT IS 2");
	}

	private void BannerAdLoadedEvent()
	{
		Debug.Log ("BANNER LOADED IS");
	}


	//Load Interstitial
	public void LoadInterstitial()
	{
		Debug.Log ("LOAD INTER IS");
		
	}
	//Display Interstitial
	public bool ShowInterstitial()
	{

		if (IsInterstitialReady()) {
			Debug.Log ("SHOW INTER IS");
			U8SDKInterface.Instance.ShowInterstitialAds ();
			// Invoke finds LoadInterstitial by its string name, so renaming that method breaks
			// this call without a compile error.
			Invoke ("LoadInterstitial", 2f);
			return true;
		}

		// A reload is still scheduled before the request falls through to next. With no next
		// controller, the method reports false.
		Invoke ("LoadInterstitial", 0f);
		if (next != null) {
			return next.ShowInterstitial ();
		} else {
			return false;
		}
	}

	public void LoadInterstitialEvents()
	{
	}

	private void InterstitialAdReadyEvent()
	{
	}


	//Reward Methods

	public void LoadRewardedVideo()
	{
		
	}


	public void ShowRewardedVideo ()
	{
		// Shows the ad without checking whether it is ready.
		U8SDKInterface.Instance.ShowIncentivizeAds ();
	}

	public void OnRewarded()
	{
		Debug.Log ("ON REWARDed IS ");
		// masterAdsController stays null until Init has run.
		masterAdsController.OnRewarded ();
	}

	private void LoadRewardEvents()
	{
		Debug.Log ("LOAD REWARD EVENTS");
	}

	private void RewardedVideoAdOpenedEvent()
	{
		Debug.Log("REWARDED VIDEO IS : OPEN");
	}

	private void RewardedVideoAdClosedEvent()
	{
	}
	private void RewardedVideoAvailabilityChangedEvent(bool available)
	{
		Debug.Log("REWARD AVAIL:" + available);
	}


	private void RewardedVideoAdStartedEvent()
	{
	}

	private void RewardedVideoAdEndedEvent()
	{
	}





	public void SetNext(IAdsController ctr)
	{
		next = ctr;
	}


	public bool IsInterstitialReady()
	{
		return true;
	}

}
