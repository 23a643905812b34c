/*
 * On start, a background thread initializes network time, posts four fixed app fields to
 * SERVER_URL, parses the JSON reply and logs the ad state and key when resultCode is 0.
 * Separately, the main thread logs the network day and time two seconds later.
 */
using System.Collections.Generic;
using System.Threading;
using HttpClient;
using NTP;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    // The host sets it (a setting): the example points it at the app server stand-in on this machine.
    public static string SERVER_URL = "http://203.0.113.10:8080/appserver/app/cross";
    public static Dictionary<string, string> result;

    void Start()
    {
        // Check blocks on the network, so it runs off the main thread to keep the frame loop from
        // stalling.
        new Thread(Check).Start();
        Invoke("Test", 2);
    }
    private void Test()
    {
        Debug.Log(NetworkTime.GetInstance().GetDay(0));
        Debug.Log("alex:网络" + NetworkTime.GetInstance().GetCurrentTime());
    }
    // 特殊网络任务 
    private static void Check()
    {
        NetworkTime.GetInstance().InitTime();

        var client = new HttpClients();
        Dictionary<string, string> dataDict = new Dictionary<string, string>();
        // result is static, so it is created once and cleared on later runs.
        if (result == null)
            result = new Dictionary<string, string>();
        else
            result.Clear();

        dataDict.Add("appName", "cutit");
        dataDict.Add("platform", "android");
        dataDict.Add("language", "chinese");
        dataDict.Add("channel", "offical");

        ResultResponse response = client.OpenPostUrl(SERVER_URL, null, dataDict);
        var ret = response.GetContent("utf-8").ToString();
        Debug.Log("alex 返回数据" + ret);
        var json = client.JsonToDict(ret);
        // int.Parse throws on non-numeric text, which ends the thread before the success branch
        // runs.
        int resultCode = int.Parse(json["resultCode"]);
        if (resultCode == 0) //成功
        {
            var adState = string.Empty + json["adState"];
            var key1 = string.Empty + json["key1"];
            Debug.Log("alex:" + adState + ":" + key1);
        }

    }
}
