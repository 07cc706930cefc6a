/*
 * Local-clock helpers: current time parts and stamps, second counts formatted as clock text, a
 * packed day number, and random dates drawn between two years.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SMTime
{
	private static System.Random ran = new System.Random();

	/// <summary>
	/// Returns only the seconds field of the current local time, 0 to 59; getCurTimeMS likewise
	/// returns just the 0 to 999 millisecond field.
	/// </summary>
	public static int getCurTime()
	{
		return DateTime.Now.Second;
	}

	public static long now()
    {
		// Whole seconds since year 1, in local time.
		return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
    }
	
	public static int nowInt()
	{
		// Seconds since 1970 in local time: seconds since year 1 (around 6×10^10) do not fit in an
		// int.
		return (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
	}
	
	public static float getCurTimeMS()
	{
		return DateTime.Now.Millisecond;
	}

	/// <summary>
	/// 3725 gives 1 h 2 min 5 s and "01:02:05"; under an hour the hours are dropped, so 125 gives
	/// "02:05".
	/// </summary>
	public static string getTimeForHMS(int result)
	{
		var hours = result / 3600;
		var minutes = (result - hours * 3600) / 60;
		var seconds = result - hours * 3600 - minutes * 60;
		var timeStr = "";
		if (hours > 0)
		{
			timeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
		}
		else
		{
			timeStr = string.Format("{0:D2}:{1:D2}", minutes, seconds);
		}

		return timeStr;
	}
	
	public static int nowDay()
	{
		var d=DateTime.Now;
		// Packs as yyyymmdd so later days compare as larger ints.
		return d.Year * 10000 + d.Month * 100 + d.Day;
	}


	public static string getTimeForHMS(long result)
	{
		return getTimeForHMS((int)result);
	}
    #region 随机时间
    //随机生成一个时间
    public static List<string> getRandomTime(int beginYear, int endYear,int count)
    {
	    List<string> times=new List<string>();
	    for (int i = 0; i < count; i++)
	    {
		    var tStr = getRandomTime(beginYear, endYear);
		    Debug.Log(tStr);
		    times.Add(tStr);
	    }
	    return times;
    }
    public static string getRandomTime(int beginYear, int endYear)
    {
        DateTime start = new DateTime(beginYear, 1, 1);

        DateTime end = new DateTime(endYear, 12, 31);

        TimeSpan t = end - start;
        int dayCount = (int)t.TotalDays;//从时间差获取总天数

        //获取随机天数，并从开始天数中添加随机的天数
        int dayIndex = ran.Next(dayCount + 1);
        return start.AddDays(dayIndex).ToString("yyyy-MM-dd");
    }

    #endregion
}
