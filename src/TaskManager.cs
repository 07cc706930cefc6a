using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 任务管理器 现在计时任务在这里处理
/// </summary>
public class TaskManager
{
    /// <summary>
    /// Tasks due on real time since startup, so they keep running when Time.timeScale is 0.
    /// </summary>
    public List<TimerTask> taskTimeLst = new List<TimerTask>();
    public List<TimerTask> tmpDelTimeLst = new List<TimerTask>();

    private double nowTime;

    public TaskManager()
    {
        taskTimeLst.Clear();
    }

    public void Update2()
    {
        nowTime = Time.realtimeSinceStartup;
        // Deletions requested earlier are applied before the due check, so a task cancelled before
        // this frame never fires.
        if (tmpDelTimeLst.Count > 0)
        {
            for (int i = tmpDelTimeLst.Count - 1; i >= 0; i--)//待清除的先清除
            {
                taskTimeLst.Remove(tmpDelTimeLst[i]);
                tmpDelTimeLst.Remove(tmpDelTimeLst[i]);
            }
        }

        // Walks backwards so RemoveAt(i) does not skip entries. A callback that adds tasks appends
        // past i, and those wait until the next frame. A due task is removed before its callback
        // runs, and i is checked again, because the callback may clear the list.
        for (int i = taskTimeLst.Count - 1; i >= 0; i--)
        {
            if (i < taskTimeLst.Count && nowTime >= taskTimeLst[i].destTime)
            {
                var task = taskTimeLst[i];
                taskTimeLst.RemoveAt(i);
                task.callback.Invoke();

            }
        }
    }
    /// <summary>
    /// 添加计时任务
    /// </summary>
    public void AddTimeTask(Action callback, double delay, int id = -1)
    {
        nowTime = Time.realtimeSinceStartup;
        taskTimeLst.Add(new TimerTask(callback, nowTime + delay, delay, id));
    }
    /// <summary>
    /// 检查是否存在
    /// </summary>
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
    /// 删除指定id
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
    /// 全部删除
    /// </summary>
    public void DeleteAllTask()
    {
        taskTimeLst.Clear();
        tmpDelTimeLst.Clear();
    }

}
