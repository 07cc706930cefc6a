/*
 * Holds a set of platform hooks. init forwards to GetPlayerId, which runs the callback at once, so
 * a caller waiting on init continues synchronously. Loading calls the static showCustomAd with ad
 * ids, and two properties compare the static wxScene value. Most other members have empty bodies.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// A plain holder of string fields, with no behaviour of its own.
/// </summary>
public class WxSubEntity
{
    public string appid;
    public string touser;
    public string template_id;
    public string date;
    public string data;
}
public class PlatformWeixin : BasePlatform
{
    //唯一标识
    public static string WXappid;


    public override string name => "";

    public override string appid => "";

    public override string openid => _openid;
    private string _openid = "";

    private bool isSubscribe = false;

    /// <summary>
    /// Shared by both checks below. Each check logs the value and compares it with a different
    /// fixed number, so at most one is true at a time.
    /// </summary>
    public static double wxScene = 0;
    public static bool isformCollect
    {
        get
        {
            Debug.Log("isformCollect,wxScene" + wxScene);
            return wxScene == 1104;
        }
    }
    public static bool isformDesktop
    {
        get
        {
            Debug.Log("isformDesktop,wxScene" + wxScene);
            return wxScene == 1023;
        }
    }

    public override void onLoadDone()
    {
        
    }
    public override void init(Action action)
    {
        GetPlayerId(action);
    }

    public override void GetPlayerId(Action action)
    {

        action();
    }

    public void LoadReward()
    {
        
    }

    public override void RewardAD(int src, Action _videoSuccessCB, Action _videoFailedCB = null)
    {
      
    }

  


    public override void showIntertitalAd()
    {
       
    }

    
    public static void showCustomAd(string aduid)
    {
   
    }

    public static void hideCustomAd(string aduid)
    {
     
    }



    public override void shakeHeavy()
    {
    }

    public override void shakeLong(int time = 50)
    {
       
    }

    public override void shakeLight()
    {
       
    }

    public override void shareAppMessage(Action _successCB, Action _failedCB)
    {
      
    }

   /// <summary>
   /// Only logs; the action parameter is not called.
   /// </summary>
   public static void createGameClubButton(GameObject topUI, GameObject targetUI, Action action = null)
   {
     Debug.Log("添加朋友圈===============");
    }

    public static void destroyGameClubButton()
    {
    
    }
}
