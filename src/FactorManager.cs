/*
 * Holds game tuning values and ad settings as public fields with built-in defaults, and overwrites
 * them from a remote JSON config. init builds the request address from SMAppid and the current
 * time and starts a GET request; when it completes, each top-level JSON key that matches a public
 * field name is converted to that field's current runtime type and written by reflection. The
 * callback passed to init runs after the attempt whether it succeeded, failed or threw, so callers
 * can proceed with defaults when the config is unreachable.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class FactorManager
{
    public static string SMAppid = "YOUR_APP_ID";

    static FactorManager _instance ;
    /// <summary>
    /// Creates an instance on first access if none exists; init later replaces it with whichever
    /// instance ran init, so code holding an earlier reference may read different values.
    /// </summary>
    public static FactorManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new FactorManager();
            }
            return _instance;
        }
    }
    public int maxSpeed = 10000;
    public bool isSkipAD = false;
    public int num1 = 1;
    public string planes = "PlaneNode0_1|PlaneNode1|PlaneNode2|PlaneNode3|PlaneNode4";
    public List<string> planeList = new List<string>();
    public string stages = "0|1|2|3|4";
    public List<string> stageList = new List<string>();
    public bool loadFactor = false;
    /// <summary>
    /// Static fields are found by the same reflection lookup as instance fields, so the remote
    /// config can set these too.
    /// </summary>
    public static string rewardAdId = "";
    public static string interstitialAdId = "";
    public static string nativeAdId_MR = "";
    public static string nativeAdId_ML = "";
    public static string nativeAdId_PL1 = "";
    public static string nativeAdId_PR1 = "";
    public static string nativeAdId_PL2 = "";
    public static string nativeAdId_PR2 = "";
    public static string nativeAdId_PL3 = "";
    public static string nativeAdId_PR3 = "";
    public static string nativeAdId_BN = "";
    public static string nativeAdId_2PBN = "";
    public static int MLTOP = 20;
    public static int MRTOP = 40;
    public static int PLeft = 20;
    public static int PRight = 20;
    public static int PLeft2 = 20;
    public static int PRight2 = 20;
    public static int PLeft3 = 20;
    public static int PRight3 = 20;
    public static int BNTOP = 20;
    public static int BNLeft = 20;
    public static int MainAdsw2 = 0;
    public static bool showSetAD = true;
    public static bool showWinAD = true;
    public static bool showCircleAD = true;
    public static bool showAirAD = true;
    public static bool showBannerAD = true;
    public static bool showADHome = true;
    public static bool showAD = false;
    public static bool showADTime = true;
    public static int CDTime = 300;

    public int serverUpdateInt = 60;
    public int loadRemoteTimeOut = 3;
    public int guideMoveCount = 3;
    public int guideShootCount = 3;
    public int StageCount = 5;
    public bool buffUpgradeLimit = true;
    public string logoPngUrl = "";
    public int gamePanelType = 1;
    public bool showValue;
    public bool openCircle;
    public bool openAdPanel;
    public bool openDebug = true;
    /// <summary>
    /// Resets loadFactor, isSkipAD and openDebug before the request; other fields keep whatever an
    /// earlier config set.
    /// </summary>
    public void init(Action callback)
    {
        loadFactor = false;
        _instance = this;
        isSkipAD = false;
        openDebug = true;
        Debug.Log("PlatformWeixin.WXappid==="+ PlatformWeixin.WXappid);

        string uri = "https://api.game-config.example/v2/cfg/" + SMAppid + "?t=" + SMTime.now();
        GetHtml(uri, callback);
        Debug.Log("uri==="+uri);
    }
    /// <summary>
    /// The completion handler runs later on Unity's main thread; callback is invoked there, and the
    /// request is disposed only after callback returns.
    /// </summary>
    private void GetHtml(string uri,Action callback)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(uri);
        Debug.Log("开始网络连接" + UnityEngine.Time.timeSinceLevelLoad);
        webRequest.SendWebRequest().completed += (AsyncOperation asyncOperation) =>
        {
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                string text = webRequest.downloadHandler.text;
                Debug.Log("读取到文件" + UnityEngine.Time.timeSinceLevelLoad);
                Debug.Log("text:" + text);
                try
                {
                    JsonData data = JsonMapper.ToObject(text);//写入类
                    // Keys are matched case-sensitively to public field names, and keys without a
                    // matching field are skipped. Example: {'maxSpeed': 500, 'openCircle': true,
                    // 'planeList': ['a','b']} sets maxSpeed to 500, openCircle to true and
                    // replaces planeList with a new two-item list.
                    foreach (var key in data.Keys)
                    {
                        Debug.Log("jsonKey"+key);
                        if (hasField(key.ToString()))
                        {
                            Debug.Log("找到同名属性" + key);
                    
                            JsonData child = data[key];
                            // The target type comes from the field's current value, not its
                            // declared type, so a field holding null makes GetType throw and sends
                            // control to the catch. Types other than the eight handled below, such
                            // as double or long, leave the field unchanged.
                            Type type= this.GetType().GetField(key.ToString()).GetValue(this).GetType();
                            if (Equals(type, typeof(int)))
                            {
                                // Numbers are parsed from their JSON text, so a value sent as a
                                // quoted string arrives with its quotes and int.Parse throws.
                                this.GetType().GetField(key.ToString()).SetValue(this, int.Parse(child.ToJson()));
                            }
                            else if (Equals(type, typeof(float)))
                            {
                                this.GetType().GetField(key.ToString()).SetValue(this, float.Parse(child.ToJson()));
                            }
                            else if (Equals(type, typeof(bool)))
                            {
                                // JSON true and false serialise as lowercase text, which
                                // bool.Parse accepts; a quoted string throws.
                                this.GetType().GetField(key.ToString()).SetValue(this, bool.Parse(child.ToJson()));
                            }
                            else if (Equals(type, typeof(string)))
                            {
                                // ToString is used rather than ToJson so the string is stored
                                // without JSON quotes.
                                this.GetType().GetField(key.ToString()).SetValue(this, child.ToString());
                            }
                            else if (Equals(type, typeof(List<int>)))
                            {
                                List<int> tmpx = new List<int>();
                                // Each array element is parsed from its ToString form; the field
                                // receives a new list, so the default list object is replaced
                                // rather than filled.
                                foreach(var tmp in child)
                                {
                                    tmpx.Add(int.Parse(tmp.ToString()));
                                }
                                foreach (var tmp in tmpx)
                                {
                                    Debug.Log(tmp);
                                }
                                this.GetType().GetField(key.ToString()).SetValue(this, tmpx);
                            }
                            else if (Equals(type, typeof(List<bool>)))
                            {
                                List<bool> tmpx = new List<bool>();
                                foreach (var tmp in child)
                                {
                                    tmpx.Add(bool.Parse(tmp.ToString()));
                                }
                                foreach (var tmp in tmpx)
                                {
                                    Debug.Log(tmp);
                                }
                                this.GetType().GetField(key.ToString()).SetValue(this, tmpx);
                            }
                            else if (Equals(type, typeof(List<float>)))
                            {
                                List<float> tmpx = new List<float>();
                                foreach (var tmp in child)
                                {
                                    tmpx.Add(float.Parse(tmp.ToString()));
                                }
                                foreach (var tmp in tmpx)
                                {
                                    Debug.Log(tmp);
                                }
                                this.GetType().GetField(key.ToString()).SetValue(this, tmpx);
                            }
                            else if (Equals(type, typeof(List<string>)))
                            {
                                List<string> tmpx = new List<string>();
                                foreach (var tmp in child)
                                {
                                    Debug.Log("-----------------------------"+tmp);
                                    tmpx.Add(tmp.ToString());
                                }
                                foreach (var tmp in tmpx)
                                {
                                    Debug.Log(tmp);
                                }
                                this.GetType().GetField(key.ToString()).SetValue(this, tmpx);

                            }
                            Debug.Log("同名属性" + key.ToString() + "被设成" + this.GetType().GetField(key.ToString()).GetValue(this));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on any key stops the loop, but fields already set by earlier keys
                    // keep their new values; the remaining keys are not applied.
                    Debug.Log(string.Format("解析远程配置异常: {0}, {1}", webRequest.downloadHandler.text, ex));
                    Debug.Log("加载本地");
                }
            }
            else
            {
                Debug.Log(string.Format("加载远程数据异常: {0}, {1}", webRequest.responseCode, webRequest.error));
                Debug.Log("加载本地");
            }
            // Reached on success, parse failure and network failure alike, so callers can always
            // continue.
            callback();
            webRequest.Dispose();
        };
    }

    /// <summary>
    /// GetField with no binding flags finds public instance and static fields only, so non-public
    /// fields can never be set remotely.
    /// </summary>
    private bool hasField(string str)
    {
        return this.GetType().GetField(str) != null;
    }

}
