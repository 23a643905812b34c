/*
 * Signs the player in through the Facebook SDK, hands the returned user id and name to the cloud
 * saving panel, and then shows that panel. The remaining Log methods only write a tag to the Unity
 * console. Several of them share a tag, so the console alone cannot tell the three premium presses
 * apart, or the top, bottom and to-current presses. Instance is assigned in Awake.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Login()
    {
        // Only read permissions for the public profile and the email are requested.
        List<string> permissions = new List<string>();
		permissions.Add ("public_profile");
		permissions.Add ("email");
		// The callback runs when the SDK reports back. It passes the token's user id and the user
		// name to the cloud saving panel, then activates the panel.
		FB.LogInWithReadPermissions(permissions, result => {
			Controller.Instance.cloudSavingPanel.SetUp(result.AccessToken.UserId, result.UserName);
			Controller.Instance.cloudSavingPanel.Active();
		});

    }

    public void LogShowInterstitial()
    {
		Debug.Log ("FB LOG INTERS ");
    }

    /// <summary>
    /// This prints the same tag as LogShowReward, so a banner load and a reward show look the same
    /// in the console.
    /// </summary>
    public void LogLoadBanner()
    {
        Debug.Log("FB LOG REWARD ");
    }

    public void LogShowReward()
    {
        Debug.Log("FB LOG REWARD ");
    }


    /// <summary>
    /// mode is accepted but left out of the output, and only the level number is printed.
    /// </summary>
    public void LogLevel(int level, GameMode mode)
    {
        Debug.Log("FB LOG LEVEL " + level);
    }

    public void LogLevelEnd(int level, GameMode mode)
    {
        Debug.Log("FB LOG LEVEL END " + level);
    }

    public void LogUseHint(int level)
    {
        // Zero-pads the level to three digits. For example, 7 gives "007", 42 gives "042" and 123
        // stays "123". A value of 1000 or more is left unpadded, and -3 gives "00-3" because both
        // checks pass.
        string log = string.Empty;
        if (level < 10)
            log += "0";
        if (level < 100)
            log += "0";
        log += level;
        Debug.Log("LOG USE HINT " + log);
        try
        {
           
        }
        catch
        {

        }
    }

    public void LogUseSkip(int level)
    {
        // The console line carries no level, although the same three-digit form is built below.
        Debug.Log("LOG USE Skip");
        string log = string.Empty;
        if (level < 10)
            log += "0";
        if (level < 100)
            log += "0";
        log += level;
        try
        {
          
        }
        catch
        {

        }
    }

    public void LogPressPremium()
    {
        Debug.Log("LOG PREMIUM");
        try
        {
        }
        catch
        {

        }
    }

    /// <summary>
    /// Prints the same tag as LogPressPremium and LogPressPremiumSettings.
    /// </summary>
    public void LogPressPremiumBanner()
    {
        Debug.Log("LOG PREMIUM");
        try
        {
        }
        catch
        {

        }
    }

    public void LogPressPremiumSettings()
    {
        Debug.Log("LOG PREMIUM");
        try
        {
        }
        catch
        {

        }
    }

    public void LogPressSettings()
    {
        try
        {
            Debug.Log("LOG SETTINGS");
        }
        catch
        {

        }
    }

    public void LogPressHint()
    {
        Debug.Log("LOG HINT");
        try
        {
        }
        catch
        {

        }
    }

    public void LogPressSkip()
    {
        Debug.Log("LOG SKIP");
        try
        {
        }
        catch
        {

        }
    }

    public void LogFreeHint()
    {
        Debug.Log("LOG FREE_HINT");
        try
        {
        }
        catch
        {

        }
    }

    public void LogTopPress()
    {
        Debug.Log("LOG TOP_BUTTON");
        try
        {
        }
        catch
        {

        }
    }

    public void LogBottomPress()
    {
        // Prints the same tag as LogTopPress, and LogToCurrentPress does the same.
        Debug.Log("LOG TOP_BUTTON");
        try
        {
        }
        catch
        {

        }
    }

    public void LogToCurrentPress()
    {
        Debug.Log("LOG TOP_BUTTON");
        try
        {
        }
        catch
        {

        }
    }

    public void LogWaiting()
    {
        Debug.Log("LOG WAITING");
        try
        {
        }
        catch
        {

        }
    }

    public void LogRateStar(int index)
    {
        // index is left out of the console line.
        Debug.Log("LOG rate star");
        try
        {
        }
        catch
        {

        }
    }

    public void LogMessage(string key)
    {
        Debug.Log("LOG mess");
        try
        {
        }
        catch
        {

        }
    }

    public void LogToFanpage()
    {
        Debug.Log("LOG fanpage");
        try
        {
        }
        catch
        {

        }
    }

    public void LogPressHardestMode()
    {
        Debug.Log("LOG hard");
        try
        {
        }
        catch
        {

        }
    }

    public void LogReview(int reviewId)
    {
        // reviewId is appended to the tag, so each value shows as its own line.
        Debug.Log("LOG reivew " + reviewId);
        try
        {
        }
        catch
        {

        }
    }
}
