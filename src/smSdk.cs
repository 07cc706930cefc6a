/*
 * Bridges rewarded video ads to Android. RewardADToAndroid stores one success and one failure
 * callback, then calls showRewardVideoAd on the current activity through Unity's Java interop.
 * OnVideoSuccess, OnVideoFailed and OnVideoError each run the matching stored callback and then
 * clear both, so one request gets one answer. Only one instance survives: the first sets Instance
 * and persists across scene loads, and later ones destroy their GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

public class smSdk : MonoBehaviour
{
    public static smSdk Instance;

    /// <summary>
    /// Static and filled lazily by InitializeAndroid, so every instance shares the same activity
    /// handle.
    /// </summary>
    private static AndroidJavaClass unityPlayer;
    private static AndroidJavaObject currentActivity;

    // 保存当前回调
    private Action videoSuccessCB;
    private Action videoFailedCB;

    void Awake()
    {
        Debug.Log($"[smSdk] Awake called on GameObject: {gameObject.name}");

        // A later copy, such as one in a reloaded scene, destroys its own GameObject, so Instance
        // keeps pointing at the first.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Debug.Log("[smSdk] 初始化完成，已标记为DontDestroyOnLoad");
            StartCoroutine(VerifyInitialization());
        }
        else
        {
            Debug.Log($"[smSdk] 检测到重复实例，销毁GameObject: {gameObject.name}");
            Destroy(gameObject);
        }
    }

    IEnumerator VerifyInitialization()
    {
        // Waits half a second, then logs whether Instance is set and whether this object is
        // active.
        yield return new WaitForSeconds(0.5f);
        Debug.Log($"[smSdk] 验证初始化: Instance " + (Instance != null ? "存在" : "不存在"));
        Debug.Log($"[smSdk] GameObject名称: {gameObject.name}");
        Debug.Log($"[smSdk] 是否启用: {gameObject.activeInHierarchy}");
    }

    void OnEnable()
    {
        Debug.Log("[smSdk] OnEnable called");
    }

    void Start()
    {
        Debug.Log("[smSdk] Start called");
    }

    // 添加一个测试方法，方便从原生端验证GameObject是否存活
    public void IsAlive()
    {
        Debug.Log($"[smSdk] GameObject is alive and responding. Name: {gameObject.name}, Active: {gameObject.activeInHierarchy}");
    }

    private void InitializeAndroid()
    {
        Debug.Log("---------smSdk_InitializeAndroid");
        // Runs only while unityPlayer is null. If the class loads but reading currentActivity
        // fails, unityPlayer stays set and the block is skipped from then on. CallNativeMethod
        // then logs the null activity instead.
        if (unityPlayer == null)
        {
            try
            {
                unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                Debug.Log("[smSdk] Android初始化成功");
            }
            catch (Exception e)
            {
                Debug.LogError($"[smSdk] Android初始化失败: {e.Message}\n{e.StackTrace}");
            }
        }
    }

    /// <summary>
    /// Any exception from setup or the Java call is caught and logged, so a failed call returns
    /// normally without running either video callback.
    /// </summary>
    private void CallNativeMethod(string methodName, params object[] args)
    {
        try
        {
            InitializeAndroid();
            if (currentActivity == null)
            {
                Debug.LogError("[smSdk] currentActivity is null!");
                return;
            }
            Debug.Log($"[smSdk] 调用原生方法: {methodName}");
            currentActivity.Call(methodName, args);
        }
        catch (Exception e)
        {
            Debug.LogError($"[smSdk] 调用原生方法出错: {methodName}, 错误: {e.Message}\n堆栈: {e.StackTrace}");
        }
    }

    public void RewardADToAndroid(Action successCallback = null, Action failedCallback = null)
    {
        Debug.Log("[smSdk] RewardADToAndroid called");
        Debug.Log("[smSdk] 准备调用Android广告方法");

        // 保存回调
        videoSuccessCB = successCallback;
        videoFailedCB = failedCallback;

        Debug.Log($"[smSdk] 回调状态: Success回调{(videoSuccessCB != null ? "已设置" : "未设置")}, Failed回调{(videoFailedCB != null ? "已设置" : "未设置")}");

        // 调用原生方法
        CallNativeMethod("showRewardVideoAd");
    }

    // 由原生端调用的回调方法
    public void OnVideoSuccess()
    {
        Debug.Log("[smSdk] 收到视频广告成功回调");
        // A null callback only logs a warning, and the stored pair is still cleared below.
        if (videoSuccessCB != null)
        {
            // Exceptions from the callback are caught and logged, so ClearVideoCallbacks still
            // runs.
            try
            {
                Debug.Log("[smSdk] 准备执行成功回调");
                videoSuccessCB.Invoke();
                Debug.Log("[smSdk] 成功回调执行完成");
            }
            catch (Exception e)
            {
                Debug.LogError($"[smSdk] 执行视频成功回调时出错: {e.Message}\n堆栈: {e.StackTrace}");
            }
        }
        else
        {
            Debug.LogWarning("[smSdk] 视频成功回调为空");
        }
        ClearVideoCallbacks();
    }

    public void OnVideoFailed()
    {
        Debug.Log("[smSdk] 收到视频广告失败回调");
        if (videoFailedCB != null)
        {
            try
            {
                Debug.Log("[smSdk] 准备执行失败回调");
                videoFailedCB.Invoke();
                Debug.Log("[smSdk] 失败回调执行完成");
            }
            catch (Exception e)
            {
                Debug.LogError($"[smSdk] 执行视频失败回调时出错: {e.Message}\n堆栈: {e.StackTrace}");
            }
        }
        else
        {
            Debug.LogWarning("[smSdk] 视频失败回调为空");
        }
        ClearVideoCallbacks();
    }

    public void OnVideoError()
    {
        Debug.Log("[smSdk] 收到视频广告错误回调");
        // An error is reported through the same failure callback that OnVideoFailed uses.
        if (videoFailedCB != null)
        {
            try
            {
                Debug.Log("[smSdk] 准备执行错误回调");
                videoFailedCB.Invoke();
                Debug.Log("[smSdk] 错误回调执行完成");
            }
            catch (Exception e)
            {
                Debug.LogError($"[smSdk] 执行视频错误回调时出错: {e.Message}\n堆栈: {e.StackTrace}");
            }
        }
        else
        {
            Debug.LogWarning("[smSdk] 视频错误回调为空");
        }
        ClearVideoCallbacks();
    }

    /// <summary>
    /// Because both are cleared after any answer, a second answer for the same request finds null
    /// and only logs a warning.
    /// </summary>
    private void ClearVideoCallbacks()
    {
        Debug.Log("[smSdk] 清理回调");
        videoSuccessCB = null;
        videoFailedCB = null;
    }

    void OnDestroy()
    {
        Debug.Log("[smSdk] OnDestroy called");
        // Only the live instance clears Instance, so destroying a duplicate in Awake leaves the
        // first one registered.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void test()
    {
        Debug.Log("[smSdk] android调用成功");
    }

  
}
