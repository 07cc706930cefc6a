/*
 * Loads and instantiates assets through Addressables and Resources, returning tasks callers can
 * await. Instantiation and sprite loads record the first handle per path in handdic; createStage
 * instead hands its result to the stage manager from a completion callback, and destroyGameObject
 * releases an Addressables instance before destroying it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;


public class ResManager : MonoBehaviour
{

    public List<string> resName = new List<string>();
    public Dictionary<string,AsyncOperationHandle> handdic = new Dictionary<string,AsyncOperationHandle>();
    public void init()
    {
        resName.Add("41d44b17515bc8ecdb7e4dbb4dc3d553");
    }

    /// <summary>
    /// Instantiates with no parent and in local space; on completion, loading progress is set to
    /// 0.99 and the stage object is passed to sm.stage.initStage.
    /// </summary>
    public AsyncOperationHandle<GameObject> createStage(string path)
    {
        Debug.Log("加载场景开始---" + path + "---游戏时间：" + sm.btl.GetGameTimeString());

        var mapTask = Addressables.InstantiateAsync(path, null, false);
        mapTask.Completed += LoadStage_Completed;

        
        return mapTask;
    }
    void LoadStage_Completed(AsyncOperationHandle<GameObject> handle)
    {
        Loading.instance.SetLoadingProgress(0.99f);
        Debug.Log("加载场景结束---" + handle.Result.name + "---游戏时间：" + sm.btl.GetGameTimeString());
        if (handle.IsDone)
        {
            sm.stage.initStage(handle.Result);
        }
    }


    public async Task<GameObject> createNormalItem(string path)
    {
        var tmp = Addressables.InstantiateAsync(path);
        // Only the first handle for a path is kept; later instances of the same path are not
        // recorded.
        if(!handdic.TryGetValue(path,out _))
        {
            handdic.Add(path, tmp);
        }        
        await tmp.Task;
        return tmp.Result;
    }
    public GameObject createNormalItemFromRes(string path)
    {
        // If no prefab exists at the path, Resources.Load returns null and Instantiate throws.
        var gameobject = Resources.Load<GameObject>(path);
        return GameObject.Instantiate(gameobject);
    }
    public async Task<GameObject> createNormalItem(string path,Transform transform)
    {
        var tmp = Addressables.InstantiateAsync(path, transform);
        if (!handdic.TryGetValue(path, out _))
        {
            handdic.Add(path, tmp);
        }
        await tmp.Task;
        return tmp.Result;
    }
    /// <summary>
    /// A null parent defaults to the bottom UI layer.
    /// </summary>
    public async Task<GameObject> createUIItem(string path, Transform transform = null)
    {
        if (transform == null)
        {
            transform = sm.ui.layer_bottom;
        }
        var tmp = Addressables.InstantiateAsync(path, transform);
        if (!handdic.TryGetValue(path, out _))
        {
            handdic.Add(path, tmp);
        }
        await tmp.Task;
        return tmp.Result;
    }
    public async Task<Sprite> createUISprite(string path)
    {
        var tmp = Addressables.LoadAssetAsync<Sprite>(path);
        if (!handdic.TryGetValue(path, out _))
        {
            handdic.Add(path, tmp);
        }
        await tmp.Task;
        return tmp.Result;
    }

    /// <summary>
    /// ReleaseInstance releases objects instantiated through Addressables; the following Destroy
    /// also removes objects that did not come from Addressables, such as those from
    /// createNormalItemFromRes.
    /// </summary>
    public void destroyGameObject(GameObject obj)
    {
        Addressables.ReleaseInstance(obj);

        GameObject.Destroy(obj);
    }

    public TextAsset loadTextAsset(string path)
    {
        return Resources.Load<TextAsset>(path);
    }
    public async Task<TextAsset> loadTextAsset2(string path)
    {
        var tmp = Addressables.LoadAssetAsync<TextAsset>(path);
        await tmp.Task;
        return tmp.Result;
    }
    public async Task<AudioClip> loadAudioClip(string path)
    {
        var tmp = Addressables.LoadAssetAsync<AudioClip>(path);
        await tmp.Task;
        return tmp.Result;
    }
    public async Task<Material> loadMaterial(string path)
    {
        var tmp = Addressables.LoadAssetAsync<Material>(path);
        await tmp.Task;
        return tmp.Result;
    }

    /// <summary>
    /// Starts downloading the key's dependencies without awaiting; passing true releases the handle
    /// automatically when done.
    /// </summary>
    public void PreLoadAllAssets(string key)
    {
        Addressables.DownloadDependenciesAsync(key, true);
    }
    /// <summary>
    /// Declared async void, so callers cannot await it or catch its exceptions; it only logs start,
    /// end and elapsed game time with three decimals, so 0.5 seconds shows as 0.500.
    /// </summary>
    public async void PreLoadAllAssets2(string path)
    {
        var startTiem = sm.btl.gameTime;
        Debug.Log("加载开始---" + path + "---游戏时间：" + sm.btl.GetGameTimeString());
        await Addressables.LoadAssetAsync<GameObject>(path).Task;
        Debug.Log("加载结束---" + path + "---游戏时间：" + sm.btl.GetGameTimeString() + "---用时：" + (sm.btl.gameTime - startTiem).ToString("#0.000"));
    }

}
