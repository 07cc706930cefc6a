using System;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Cloud save: this player's RemoteData is fetched once at start, and the remote managers' data
/// is posted back on every save and on the autosave timer.
/// </summary>
public class ServerManager : Singleton<ServerManager>
{
    /// <summary>
    /// true: a valid PlayerPrefs copy wins and the server copy is used only when it is missing.
    /// </summary>
    public bool isLocalFirst = true;
    private RemoteData remoteData = new RemoteData();

    // Same server as the remote settings in FactorManager; one save per app and player.
    private string uri => "https://api.game-config.example/v2/save/" + FactorManager.SMAppid + "/" + AbChoiceManager.Instance.uuid;

    /// <summary>
    /// callback always runs once the request ends; on a failure, a timeout or bad data nothing is
    /// loaded and the managers fall back to PlayerPrefs.
    /// </summary>
    public void init(Action callback)
    {
        remoteData = new RemoteData();
        UnityWebRequest webRequest = UnityWebRequest.Get(uri);
        webRequest.timeout = FactorManager.Instance.loadRemoteTimeOut;
        webRequest.SendWebRequest().completed += (asyncOperation) =>
        {
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                try
                {
                    remoteData = JsonMapper.ToObject<RemoteData>(webRequest.downloadHandler.text) ?? new RemoteData();
                }
                catch (Exception ex)
                {
                    Debug.Log(string.Format("解析远程数据异常: {0}, {1}", webRequest.downloadHandler.text, ex));
                }
            }
            else
            {
                Debug.Log(string.Format("加载远程数据异常: {0}, {1}", webRequest.responseCode, webRequest.error));
            }
            callback();
            webRequest.Dispose();
        };
    }

    /// <summary>
    /// The server copy of this manager's data, or " " (nothing stored) when there is none.
    /// </summary>
    public string loadRemoteData2(BaseDataManager manager)
    {
        return remoteData.additionalData.TryGetValue(manager.saveName, out var data) ? data : " ";
    }

    /// <summary>
    /// Posts every remote manager's dataString with the save time. Does nothing until gm.init has
    /// finished (gm.saveRemote).
    /// </summary>
    public void saveGameDataRemote()
    {
        if (!gm.saveRemote) return;
        foreach (BaseDataManager manager in gm.baseDataManagerList)
        {
            if (manager.isRemote)
            {
                remoteData.additionalData[manager.saveName] = manager.dataString;
            }
        }
        remoteData.saveRemoteTime = SMTime.now();
        UnityWebRequest webRequest = UnityWebRequest.Post(uri, JsonMapper.ToJson(remoteData), "application/json");
        webRequest.SendWebRequest().completed += (asyncOperation) =>
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(string.Format("上传远程数据异常: {0}, {1}", webRequest.responseCode, webRequest.error));
            }
            webRequest.Dispose();
        };
    }

    /// <summary>
    /// gm.Update2 calls this every serverUpdateInt seconds.
    /// </summary>
    public void autosaveGameDataRemote()
    {
        saveGameDataRemote();
    }
}
