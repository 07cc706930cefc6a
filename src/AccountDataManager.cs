/*
 * Keeps per-player account state on the device. Every property reads or writes PlayerPrefs on each
 * access, so values persist across launches without a separate save step or cache. init must run
 * once per launch before the day-based helpers, because it advances dayCount and lastDay.
 * addBeforeStr and addBeforeInt map dayCount into the same buckets, one as text and one as that
 * number times 100000. recrodOnceStat keeps a newline-separated id list through PlayerPrefsX, so
 * it reports each id as new only the first time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class AccountDataManager
{
    //加速剩余时间
    public int waitSpeedTime = 600;
    //领取红包剩余时间
    public int waitDropTime = 300;

    //加速上次使用时间（时间戳）
    public string addSpeedLastUseTime
    {
        get
        {
            // The first read seeds the key with SMTime.now() minus waitSpeedTime, so the stored
            // time lies one full wait in the past. With now at 10000 and the default 600, it
            // stores "9400".
            if (!PlayerPrefs.HasKey("addSpeedLastUseTime"))
            {                
                //能使用，设置当前时间
                PlayerPrefs.SetString("addSpeedLastUseTime", ((SMTime.now() - this.waitSpeedTime)).ToString());
            }
            return PlayerPrefs.GetString("addSpeedLastUseTime");
        }
        set
        {
            PlayerPrefs.SetString("addSpeedLastUseTime", value);
        }
    }
    //空投上次领取时间（时间戳）
    public string airdropLastGetTime
    {
        get
        {
            if (!PlayerPrefs.HasKey("airdropLastGetTime"))
            {
                // Unlike the speed timestamp, the first read stores the current time, so the wait
                // is counted from that first access.
                PlayerPrefs.SetString("airdropLastGetTime", SMTime.now().ToString());
            }
            return PlayerPrefs.GetString("airdropLastGetTime");
        }
        set
        {
            PlayerPrefs.SetString("airdropLastGetTime", value);
        }
    }
  

    //天数弹口令
    public int firstDrop
    {
        get
        {
            return PlayerPrefs.GetInt("firstDrop", 0);
        }
        set
        {
            PlayerPrefs.SetInt("firstDrop", value);
        }
    }


    //巡逻免费领取
    public int getcircleReward
    {
        get
        {
            return PlayerPrefs.GetInt("getcircleReward", 0);
        }
        set
        {
            PlayerPrefs.SetInt("getcircleReward", value);
        }
    }
    //巡航进度
    public int circlePro
    {
        get
        {
            return PlayerPrefs.GetInt("circlePro", 0);
        }
        set
        {
            PlayerPrefs.SetInt("circlePro", value);
        }
    }

    //记录使用game的天数
    public int dayCount
    {
        get
        {
            return PlayerPrefs.GetInt("dayCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("dayCount", value);
        }
    }

    //当天进入是否展示插屏
    public int showADtime
    {
        get
        {
            return PlayerPrefs.GetInt("showADtime", 0);
        }
        set
        {
            PlayerPrefs.SetInt("showADtime", value);
        }
    }

    //分享奖励--邀请天数
    public int shareDay
    {
        get
        {
            // The stored key is "shareCount", not "shareDay".
            return PlayerPrefs.GetInt("shareCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("shareCount", value);
        }
    }
    //分享奖励--是否可以分享
    public bool canShare
    {
        get
        {
            // The stored value is inverted: 0 means true and 1 means false. The default of 1 makes
            // canShare false until it is set.
            return PlayerPrefs.GetInt("canShare", 1) == 0;            
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("canShare", 0);
            }
            else
            {
                PlayerPrefs.SetInt("canShare", 1);
            }
        }
    }

    //分享奖励--可邀请好友 对应watch的是aditime
    public int watchAdTime
    {
        get
        {
            return PlayerPrefs.GetInt("watchAdTime", 0);
        }
        set
        {
            PlayerPrefs.SetInt("watchAdTime", value);
        }
    }

    /// <summary>
    /// Counts days on which the game was opened, not calendar days. The count rises by one on a
    /// launch on a later day, however many days have passed.
    /// </summary>
    public void init()
    {
        // A count of 0 means the key was never written, so this is the first launch: lastDay is
        // stamped and the count starts at 1.
        if (dayCount == 0)
        {
            lastDay = SMTime.nowDay();
            dayCount = 1;
        }
        else
        {
            int nowDay= SMTime.nowDay();
            // Only a later day advances the count; a launch with nowDay equal to or below lastDay
            // changes nothing. Example: lastDay 20 and nowDay 23 gives lastDay 23 and dayCount one
            // higher.
            if (nowDay > lastDay)
            {
                lastDay = nowDay;
                dayCount++;
            }
        }
    }

    //获取前置添加的字符串
    public string addBeforeStr()
    {
        string s = "";
        // Days 1 to 3 give the count itself, 4 to 7 give "7", 8 to 15 "15", 16 to 30 "30" and 31
        // to 99 "99". Anything above 99 falls through to "", and a count of 0 or less takes the
        // first branch.
        if (dayCount <= 3)
        {
            s += dayCount;
        }
        else if (dayCount <= 7)
        {
            s += "7";
        }
        else if (dayCount <= 15)
        {
            s += "15";
        }
        else if (dayCount <= 30)
        {
            s += "30";
        }
        else if (dayCount <= 99)
        {
            s += "99";
        }
        return s;
    }

    //获取前置添加增加值
    public int addBeforeInt()
    {
        int s  = 0;
        // Uses the same buckets as addBeforeStr and returns that text's number times 100000. Day 2
        // gives 200000, day 10 gives 1500000, and above 99 gives 0.
        if (dayCount <= 3)
        {
            s += dayCount * 100000;
        }
        else if (dayCount <= 7)
        {
            s += 700000;
        }
        else if (dayCount <= 15)
        {
            s += 1500000;
        }
        else if (dayCount <= 30)
        {
            s += 3000000;
        }
        else if (dayCount <= 99)
        {
            s += 9900000;
        }
        return s;
    }

    public int lastDay
    {
        get
        {
            return PlayerPrefs.GetInt("lastDay", 0);
        }
        set
        {
            PlayerPrefs.SetInt("lastDay", value);
        }
    }

    public int soundVolume
    {
        get
        {
            // The volumes and isVibrate default to 1 when the key is missing; fetchedSideReward,
            // the two isClick flags and isHigh start at 0.
            return PlayerPrefs.GetInt("soundVolume", 1);
        }
        set
        {
            PlayerPrefs.SetInt("soundVolume", value);
        }
    }

    public int musicVolume
    {
        get
        {
            return PlayerPrefs.GetInt("musicVolume", 1);
        }
        set
        {
            PlayerPrefs.SetInt("musicVolume", value);
        }
    }

    public int fetchedSideReward
    {
        get
        {
            return PlayerPrefs.GetInt("fetchedSideReward", 0);
        }
        set
        {
            PlayerPrefs.SetInt("fetchedSideReward", value);
        }
    }

    public int isClickAddShortCut
    {
        get
        {
            return PlayerPrefs.GetInt("isClickAddShortCut", 0);
        }
        set
        {
            PlayerPrefs.SetInt("isClickAddShortCut", value);
        }
    }

    public int isClickAddCommuse
    {
        get
        {
            return PlayerPrefs.GetInt("isClickAddCommuse", 0);
        }
        set
        {
            PlayerPrefs.SetInt("isClickAddCommuse", value);
        }
    }

    public int isVibrate
    {
        get
        {
            return PlayerPrefs.GetInt("isVibrate", 1);
        }
        set
        {
            PlayerPrefs.SetInt("isVibrate", value);
        }
    }

    public int isHigh
    {
        get
        {
            // GameManager.load reads a value of 1 here to set the frame rate to 30 instead of 60.
            return PlayerPrefs.GetInt("isHigh", 0);
        }
        set
        {
            PlayerPrefs.SetInt("isHigh", value);
        }
    }

    /// <summary>
    /// Returns false the first time an id is seen and records it, then true on every later call
    /// with that id. An absent key reads as an empty list.
    /// </summary>
    public bool recrodOnceStat(string id)
    {
        string[] arr = PlayerPrefsX.GetStringArray("once_stat");
        bool isExist = false;
        foreach (string s in arr)
        {
            if (s == id)
            {
                isExist = true;
                break;
            }
        }
        if (!isExist)
        {

            List<string> list = arr.ToList();
            list.Add(id) ;
            string[] newArray = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                newArray[i] = list[i];
            }
            PlayerPrefsX.SetStringArray("once_stat", newArray);
            return false;
        }
        return true;
    }
}
