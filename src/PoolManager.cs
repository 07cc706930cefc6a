/*
 * Recycles GameObjects by name through two pools and Vector3 lists through a stack. Objects come
 * out of prePools first, then pools1, and are created through sm.res only when both are empty;
 * putItemToPrePool parks an object far from view, and update2 moves items idle for five seconds
 * from prePools into pools1, where putItem deactivates them. pools1 items idle for two minutes are
 * destroyed. init must run before the list methods because it builds the Vector3 stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;
/// <summary>
/// One pooled object with its idle time in seconds, raised by update2 in whole sweep steps.
/// </summary>
class PoolItem
{
    public GameObject go;
    public float time;
}
public class PoolManager
{
    Dictionary<string, List<PoolItem>> pools1 = new Dictionary<string, List<PoolItem>>();

    float pool1ItemClearTimer = 0;
    float pool1ItemClearTimeAll = 120f;
    float pool1ItemClearUpdateTime = 10;

    Dictionary<string, List<PoolItem>> prePools = new Dictionary<string, List<PoolItem>>();
    float prepoolItemClearTimer = 0;
    float prepoolItemClearTimeAll = 5f;
    float prepoolItemClearUpdateTime = 1;
    public void init()
    {
        initV3List();
    }
    /// <summary>
    /// An object taken from prePools is returned without SetActive or repositioning, still at the
    /// parking position, so the caller must place it; pools1 objects are reactivated.
    /// </summary>
    public async Task<GameObject> getItem(string preName)
    {
        if (prePools.TryGetValue(preName, out curCheckPool) && prePools[preName].Count > 0)
        {
            GameObject tmp = prePools[preName][0].go;
            prePools[preName].RemoveAt(0);
            return tmp;
        }
        
        if (pools1.TryGetValue(preName, out curCheckPool) && pools1[preName].Count > 0)
        {
            GameObject tmp = pools1[preName][0].go;
            pools1[preName].RemoveAt(0);
            tmp.SetActive(true);
            return tmp;
        }
        GameObject go = await sm.res.createNormalItem(preName);
        go.SetActive(true);
        return go;
    }

    public GameObject getItemFromRes(string preName)
    {
        if (prePools.TryGetValue(preName, out curCheckPool) && prePools[preName].Count > 0)
        {
            GameObject tmp = prePools[preName][0].go;
            prePools[preName].RemoveAt(0);
            return tmp;
        }

        if (pools1.TryGetValue(preName, out curCheckPool) && pools1[preName].Count > 0)
        {
            GameObject tmp = pools1[preName][0].go;
            pools1[preName].RemoveAt(0);
            tmp.SetActive(true);
            return tmp;
        }
        GameObject go = sm.res.createNormalItemFromRes(preName);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Unlike getItem, this also reactivates objects from prePools; new items are parented under
    /// the bottom UI layer by createUIItem's default.
    /// </summary>
    public async Task<GameObject> getUIItem(string preName)
    {
        if (prePools.TryGetValue(preName, out curCheckPool) && prePools[preName].Count > 0)
        {
            GameObject tmp = prePools[preName][0].go;
            prePools[preName].RemoveAt(0);
            tmp.SetActive(true);
            return tmp;
        }

        if (pools1.TryGetValue(preName, out curCheckPool) && pools1[preName].Count > 0)
        {
            GameObject tmp = pools1[preName][0].go;
            pools1[preName].RemoveAt(0);
            tmp.SetActive(true);
            return tmp;
        }
        GameObject go = await sm.res.createUIItem(preName);
        go.SetActive(true);
        return go;
    }
    /// <summary>
    /// The key is the name with (Clone) removed, so a returned object is reused only when that name
    /// equals the preName a later get call passes. The object is detached from its parent and its
    /// idle time starts at 0.
    /// </summary>
    public void putItem(GameObject go)
    {
        string name = go.name.Replace("(Clone)", "");
        go.transform.parent = null;

        if (pools1.TryGetValue(name, out curCheckPool))
        {
            PoolItem tmp = new PoolItem();
            tmp.go = go;
            tmp.time = 0;
            pools1[name].Add(tmp);
        }
        else
        {
            List<PoolItem> tmp = new List<PoolItem>();
            PoolItem item = new PoolItem();
            item.go = go;
            item.time = 0;
            tmp.Add(item);
            pools1[name] = tmp;
        }
        go.SetActive(false);
    }
    /// <summary>
    /// Keeps the parent and active state and only moves the object far from view.
    /// </summary>
    public void putItemToPrePool(GameObject go)
    {
        string name = go.name.Replace("(Clone)", "");
        if (prePools.TryGetValue(name, out curCheckPool))
        {
            PoolItem tmp = new PoolItem();
            tmp.go = go;
            tmp.time = 0;
            prePools[name].Add(tmp);
        }
        else
        {
            List<PoolItem> tmp = new List<PoolItem>();
            PoolItem item = new PoolItem();
            item.go = go;
            item.time = 0;
            tmp.Add(item);
            prePools[name] = tmp;
        }
        go.transform.position = new Vector3(999999,99999,99999);
    }

    /// <summary>
    /// Idle time grows by the fixed step, not by dt, once per sweep. A sweep runs when the timer
    /// exceeds the step, so a pools1 item is destroyed on its twelfth sweep (12 × 10 = 120). Items
    /// due for removal are collected first because a list cannot change while foreach walks it.
    /// </summary>
    public void update2(float dt)
    {
        pool1ItemClearTimer += dt;
        if (pool1ItemClearTimer > pool1ItemClearUpdateTime)
        {
            pool1ItemClearTimer = 0;

            foreach (KeyValuePair<string, List<PoolItem>> pool in pools1)
            {
                List<PoolItem> remove = new List<PoolItem>();
                foreach (PoolItem po in pool.Value)
                {
                    po.time += pool1ItemClearUpdateTime;
                    if (po.time >= pool1ItemClearTimeAll)
                    {
                        remove.Add(po);
                    }
                }
                foreach (PoolItem item in remove)
                {
                    pool.Value.Remove(item);
                    sm.res.destroyGameObject(item.go);
                }
            }
        }


        prepoolItemClearTimer += dt;
        if (prepoolItemClearTimer > prepoolItemClearUpdateTime)
        {
            prepoolItemClearTimer = 0;

            foreach (KeyValuePair<string, List<PoolItem>> pool in prePools)
            {
                List<PoolItem> remove = new List<PoolItem>();
                foreach (PoolItem po in pool.Value)
                {
                    po.time += prepoolItemClearUpdateTime;
                    if (po.time >= prepoolItemClearTimeAll)
                    {
                        remove.Add(po);
                    }
                }
                foreach (PoolItem item in remove)
                {
                    pool.Value.Remove(item);
                    // Moves the item into pools1 with idle time 0 and deactivates it; this changes
                    // pools1, not prePools, so the outer loop stays valid.
                    putItem(item.go);
                }
            }
        }
    }


    /// <summary>
    /// Number of empty lists created up front; the stack can grow beyond it through ReleaseListV3.
    /// </summary>
    int initialSize = 100; // 初始大小
    private Stack<List<Vector3>> v3pool;

    private void initV3List()
    {
        v3pool = new Stack<List<Vector3>>(initialSize);
        for (int i = 0; i < initialSize; i++)
        {
            v3pool.Push(new List<Vector3>());
        }
    }
    // 从对象池获取一个 List 实例
    public List<Vector3> GetListV3()
    {
        if (v3pool.Count > 0)
        {
            return v3pool.Pop();
        }
        else
        {
            // 如果对象池为空，则创建一个新的实例
            return new List<Vector3>();
        }
    }

    // 释放一个 List 实例并重置
    public void ReleaseListV3(List<Vector3> list)
    {
        // Clearing first gives the next GetListV3 caller an empty list; release each list once, or
        // two callers may later hold the same list.
        list.Clear();
        v3pool.Push(list);
    }

    /// <summary>
    /// Serves only as the out target of TryGetValue; the methods index the dictionary again rather
    /// than reading this field.
    /// </summary>
    List<PoolItem> curCheckPool;
}
