/*
 * Base for platform adapters, giving defaults that subclasses override: init and GetPlayerId run
 * their callback at once, the check methods return false, the ad calls only log, and the rest do
 * nothing.
 */
using System;
using UnityEngine;

public abstract class BasePlatform
{
  public bool active;

  public abstract string name { get; }
  public virtual string appid { get; }
  public virtual string openid { get; }
  public virtual bool isSidebarExist { get; set; }

  //SDK初始化完成
  public virtual void init(Action action)
  {
    action();
  }

  /// <summary>
  /// Only logs; neither callback is invoked, so a caller waiting on this default never resumes.
  /// </summary>
  public virtual void RewardAD(int src, Action _videoSuccessCB, Action _videoFailedCB = null)
  {
    Debug.Log("baseform rewardvideo");
  }

  public virtual void shakeLong(int strength = 50)
  {
  }

  public virtual void shakeHeavy()
  {
  }

  public virtual void shakeLight()
  {
  }

  //添加桌面图标
  public virtual void ClickAddShortcut()
  {
  }

  public virtual bool ClickCheckCommonUse()
  {
    return false;
  }

  public virtual bool ClickCheckShortcut()
  {
    return false;
  }

  public virtual void ClickAddCommonUse()
  {
  }

  public virtual void showIntertitalAd()
  {
    Debug.Log("inter-----");
  }

  public virtual void shareAppMessage(Action _successCB, Action _failedCB)
  {
  }

  //获取玩家唯一识别码ID
  public virtual void GetPlayerId(Action action)
  {
    // Runs the callback at once, fetching no id.
    action();
  }

  //玩家云数据拉取成功
  public virtual void onLoadDone()
  {
  }

  //砍砍砍数据拉取成功
  public virtual void smOnLoadDone()
  {
  }
}
