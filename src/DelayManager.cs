/*
 * Runs callbacks once after a real-time delay. AddTimeTask stores each callback with its due time
 * measured from Time.realtimeSinceStartup, and Update, called each frame by its owner, fires and
 * removes tasks whose time has passed. Deletion by id is deferred: matches are queued in
 * tmpDelTimeLst and removed at the start of the next Update, before any due check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class DelayManager
{
    public List<TimerTask> taskTimeLst = new List<TimerTask>();
    public List<TimerTask> tmpDelTimeLst = new List<TimerTask>();
    double nowTime;

    public void init()
    {
        taskTimeLst.Clear();
    }
    public void Update(float dt)
    {
        nowTime = Time.realtimeSinceStartup;

        if (tmpDelTimeLst.Count > 0)
        {
            for (int i = tmpDelTimeLst.Count - 1; i >= 0; i--)
            {
                taskTimeLst.Remove(tmpDelTimeLst[i]);
                tmpDelTimeLst.Remove(tmpDelTimeLst[i]);
            }
        }

        // Walks backwards so RemoveAt keeps lower indices valid; tasks a callback adds land above
        // i and wait for the next Update. A due task is removed before its callback runs, and i is
        // checked again, because the callback may clear the list.
        for (int i = taskTimeLst.Count - 1; i >= 0; i--)
        {
            if (i < taskTimeLst.Count && nowTime >= taskTimeLst[i].destTime)
            {
                var task = taskTimeLst[i];
                taskTimeLst.RemoveAt(i);
                task.callback();
            }
        }
    }
    /// <summary>
    /// Delay is in seconds of real time, so a changed timeScale does not affect it. Example: added
    /// at 10.0 with delay 2.5, the task fires on the first Update at or after 12.5. The id defaults
    /// to -1, shared by all untagged tasks.
    /// </summary>
    public void AddTimeTask(Action callback, double delay, int id = -1)
    {
        nowTime = Time.realtimeSinceStartup;
        taskTimeLst.Add(new TimerTask(callback, nowTime + delay, delay, id));
    }

    public bool CheckTaskExistByID(int id)
    {
        for (int i = taskTimeLst.Count - 1; i >= 0; i--)
        {
            if (taskTimeLst[i].tid == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A task that becomes due before the next Update still cannot fire, because the queued removal
    /// runs before the due check; a task that already fired is unaffected.
    /// </summary>
    public void DeleteTimeTaskByID(int id)
    {
        for (int i = taskTimeLst.Count - 1; i >= 0; i--)
        {
            if (taskTimeLst[i].tid == id)
            {
                tmpDelTimeLst.Add(taskTimeLst[i]);
            }
        }
    }
    /// <summary>
    /// Clears both lists together, so nothing queued for deletion carries over.
    /// </summary>
    public void DeleteAllTask()
    {
        taskTimeLst.Clear();
        tmpDelTimeLst.Clear();
    }
}
public class TimerTask
{
    public int tid;
    public Action callback;
    public double destTime;
    public double delay;
    public TimerTask(Action callback, double destTime, double delay, int id = -1)
    {
        this.tid = id;
        this.callback = callback;
        this.destTime = destTime;
        this.delay = delay;
    }
}
