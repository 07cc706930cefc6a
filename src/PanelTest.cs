/*
 * Starts the A/B testing SDK in Start with the config built there, including automatic show, hide
 * and share tracking. On a Success status it sends an adcount event and logs two experiment
 * values; any other status logs the SDK's message as an error.
 */
using AbcSDKSpace;
using System.Collections.Generic;
using UnityEngine;

public class PanelTest : MonoBehaviour
{
	void Start()
    {

        ABetterChoiceAPI.Init(new Config
        {
            GameId = "YOUR_GAME_ID",
            ApiKey = "YOUR_API_KEY",
            UnitId = "openId",
            AutoTrack = new AutoTrackConfig
            {
                MgShow = true,  // 启用小游戏显示事件的自动采集
                MgHide = true,  // 启用小游戏隐藏事件的自动采集
                MgShare = true  // 启用小游戏分享事件的自动采集
        }
        }, result =>
        {
            // setCom runs only from this callback, so the event and experiment reads happen after
            // the SDK reports a successful init.
            if (result.statusCode == StatusCode.Success)
            {
                Debug.Log("SDK 初始化成功");
                setCom();
            }
            else
            {
                Debug.LogError($"SDK 初始化失败：{result.message}");
            }
        });

    }
    private void setCom()
    {
        var eventProperties = new Dictionary<string, string>();
        // The event goes out with an empty property dictionary.
        ABetterChoiceAPI.Track("adcount", eventProperties);
        // A missing experiment gives null through ?. here and on the next line.
        string title = ABetterChoiceAPI.GetExperiment("1737767363")?.GetStringValue("testdemo", "0");
        // Logs the int value that GetIntValue returns for key "default", with 0 passed as its
        // second argument.
        Debug.Log(ABetterChoiceAPI.GetExperiment("layer1")?.GetIntValue("default", 0));
        Debug.Log(title);
        
    }
}
