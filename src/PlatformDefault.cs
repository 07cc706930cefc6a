/*
 * Default platform adapter: init logs and runs its callback, and rewarded ads are handed to smSdk,
 * with the callbacks kept in fields until a result arrives.
 */
using System;
using UnityEngine;

public class PlatformDefault:BasePlatform
{
        public override string name => "default";

        public override void init(Action action)
        {
                Debug.Log("---------android_init");
                action();
        }

        private System.Action videoSuccessCB;
        private System.Action videoFailedCB;
        public override void RewardAD(int src, Action successCallback, Action failedCallback = null)
        {
               Debug.Log("---RewardAD in PlatformDefault---");

    // 存储回调函数
    videoSuccessCB = successCallback;
    videoFailedCB = failedCallback;


     // The result lambdas read the fields when they fire, so callbacks from the latest RewardAD
     // call are the ones run; both fields are cleared after either result.
     smSdk.Instance.RewardADToAndroid(
        () => 
        {
            Debug.Log("视频广告播放成功 - PlatformDefault");
            videoSuccessCB?.Invoke();
            ClearVideoCallbacks();
        },  // 成功回调
        () => 
        {
            Debug.Log("视频广告播放失败 - PlatformDefault");
            videoFailedCB?.Invoke();
            ClearVideoCallbacks();
        }    // 失败回调
    );
        }
         // 清除回调函数
        private void ClearVideoCallbacks()
        {
            videoSuccessCB = null;
            videoFailedCB = null;
        }

}
