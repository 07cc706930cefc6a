/*
 * Defines a BasePlatform subclass with a fixed appid, name and reward ad id, and an openid backed
 * by a private field that starts empty. The overrides and static hooks have empty bodies. Calling
 * them changes no state, and no callback passed to them is invoked.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class PlatformTTMini : BasePlatform
{
    public override string appid => "YOUR_TT_APP_ID";

    public static string rewardAdId = "YOUR_REWARD_AD_ID";

    public override string name => "dy_toutiao";

    public override string openid => _openid;
    private string _openid = "";

    /// <summary>
    /// These static flags are shared by every instance, and nothing in this class changes them.
    /// </summary>
    public static bool checkSideBarScene = false;
    int _videoSrc = 0;
    public static bool isFromSidebar = false;

    public override void init(Action action)
    {
        
    }
    public override void GetPlayerId(Action action)
    {


    }

    public static void CheckSideBarScene()
    {
       
    }

    public static void OnNavigateToScene(Action _videoSuccessCB, Action _videoFailedCB=null)
    {
        
    }
    public override void RewardAD(int src, Action _videoSuccessCB, Action _videoFailedCB = null)
    {
        
    }
    public void showIntertitalAd()
    {
       
    }
 

    public static void startRecord()
    {
       
    }

    public static void stopRecord()
    {
    
    }

    public static void shareRecord()
    {
     
    }


    public override void shakeHeavy()
    {
        
    }

    public override void shakeLong(int tmpTime = 50)
    {
       
    }

    public override void shakeLight()
    {
        
    }

    public override void shareAppMessage(Action _successCB, Action _failedCB)
    {
       
    }
}
