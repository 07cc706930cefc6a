/*
 * Keeps a per-install id, starts the A/B testing SDK with it, and on the SDK's reply copies the
 * plane order from the "plane" experiment into FactorManager. The id is generated once and stored
 * in PlayerPrefs, so later runs report as the same unit. isInit turns true only inside the SDK
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using AbcSDKSpace;

public class AbChoiceManager
{
    /// <summary>
    /// Created lazily by the Instance getter on first access.
    /// </summary>
    private static AbChoiceManager _instance;

    public static AbChoiceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AbChoiceManager();
            }

            return _instance;
        }
    }

    private readonly Dictionary<string, string> eventProperties = new();
    /// <summary>
    /// Set once the init callback has run, on failure as well as on success, so it marks completion
    /// rather than success.
    /// </summary>
    public bool isInit = false;


    public string uuid
    {
        get => PlayerPrefs.GetString("uuid", "");
        set => PlayerPrefs.SetString("uuid", value);
    }

    /// <summary>
    /// 设置唯一id
    /// </summary>
    private void setUid()
    {
        // An empty stored value means no id has been saved yet; once set, the same GUID is reused
        // on every later launch.
        if (uuid == "")
        {
            uuid = System.Guid.NewGuid().ToString();
        }
    }

    public void init()
    {
        setUid();
        Debug.Log("uuid:" + uuid);
        //初始化
        ABetterChoiceAPI.Init(
            new Config
            {
                GameId = "YOUR_GAME_ID",
                ApiKey = "YOUR_API_KEY",
                UnitId = uuid, // 用户唯一ID
                AutoTrack = new AutoTrackConfig
                {
                    MgShow = true, // 开启展示自动追踪
                    MgHide = true, // 开启关闭自动追踪
                    MgShare = true // 开启分享自动追踪
                },
            },
            (result) =>
            {
                if (result.statusCode == StatusCode.Success)
                {
                    // 初始化成功
                    Debug.Log("SDK 初始化成功");

                    //获取属性
                    setCom();
                    isInit = true;
                }
                else
                {
                    // 初始化失败
                    Debug.LogError("SDK 初始化失败：" + result.message);
                    isInit = true;
                }
            }
        );
    }

    /// <summary>
    /// 设置值
    /// </summary>
    private void setCom()
    {
        var e = ABetterChoiceAPI.GetExperiment("plane");
        // Logs the value held before the experiment overwrites it.
        Debug.Log(FactorManager.Instance.planes);
        // Reads defaultPlane from the plane experiment, with the listed string as the fallback
        // value, also when the SDK returns no plane experiment.
        string fallback = "PlaneNode0_1|PlaneNode1|PlaneNode2|PlaneNode3|PlaneNode4";
        FactorManager.Instance.planes =
            e?.GetStringValue("defaultPlane", fallback) ?? fallback;
        // Splitting on "|" gives one entry per node name, so the fallback string yields a list of
        // five.
        FactorManager.Instance.planeList = FactorManager.Instance.planes.Split("|").ToList();
        Debug.Log(e);
        Debug.Log(FactorManager.Instance.planes);
    }

    public void cusEvent(string str = "adcount")
    {
        // Every event carries the same eventProperties dictionary, and nothing in this class adds
        // entries to it.
        ABetterChoiceAPI.Track(str, eventProperties);
    }
}
