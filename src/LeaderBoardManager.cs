/*
 * On Awake, checks for an internet connection and, if there is one, signs in the local user with
 * Unity's Social API. The score it reports is the normal-mode star total, sent to the leaderboard
 * ID set in the inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager Instance;

    [SerializeField]
    string LEADERBOARD_SCORE_CLASSIC;

    private void Awake()
    {
        Instance = this;
        Init();
    }

    public void Init()
    {
        StartCoroutine(checkInternetConnection((bool isConnected) =>
        {
            if (isConnected)
            {
                Connect();
            }
        }));
    }

    IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        // Any error from a request to a fixed web page counts as offline; the callback runs once
        // with the result.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }

    void Connect()
    {
        Social.localUser.Authenticate((bool success) => Debug.Log("LEADERBOARD CONNECTED: " + success));
    }

    public void ShowLeaderBoardsUI()
    {
        // The score is posted right before the leaderboard UI opens, without waiting for the
        // report's result.
        SubmitScoreClassic();
        Social.ShowLeaderboardUI();
    }

    public void SubmitScoreClassic()
    {
        Social.ReportScore(PrefInfo.GetTotalStar(GameMode.normal), LEADERBOARD_SCORE_CLASSIC, (bool success) => Debug.Log("SUBMIT SCORE: " + success));
    }
}
