/*
 * Creates, caches and shows UI panels on four canvas layers. Panels are keyed by their type name
 * in panelDic, so each panel type is built once through sm.res and later calls reuse it. A new
 * panel is parented to the layer it reports itself and then gets init, usually followed by show. A
 * wait-panel queue shows one queued message panel at a time, and tip spawns short-lived TipUIItem
 * objects.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
public class UIManager
{
    public Transform layer_bottom;
    public Transform layer_panel ;
    public Transform layer_top;
    public Transform layer_notice;
    public Camera uiCamera;
    /// <summary>
    /// Must run before any panel opens: the layers come from scene objects named Canvas_Bottom,
    /// Canvas_Middle, Canvas_Top and Canvas_Notice, and the camera from an object named Camera
    /// found under gameHolder.
    /// </summary>
    public void initSelf()
    {
        layer_bottom = GameObject.Find("Canvas_Bottom").transform;
        layer_panel = GameObject.Find("Canvas_Middle").transform;
        layer_top = GameObject.Find("Canvas_Top").transform; 
        layer_notice = GameObject.Find("Canvas_Notice").transform;
        uiCamera = SMTool.Find(GameObject.Find("gameHolder"), "Camera").GetComponent<Camera>();
    }

    Dictionary<string, BasePanel> panelDic = new Dictionary<string, BasePanel>();
    /// <summary>
    /// Returns the cached panel after calling its init again, or builds and registers it without
    /// calling show; initPanel&lt;CirclePanel&gt;() uses the key CirclePanel and the asset of that
    /// name.
    /// </summary>
    public async Task<T> initPanel<T>() where T : BasePanel
    {
        string plname = typeof(T).Name;
        if (panelDic.ContainsKey(plname))
        {
            panelDic[plname].init();
            return panelDic[plname] as T;
        }
        GameObject g = await sm.res.createUIItem(plname);
        BasePanel b = g.GetComponent<BasePanel>();
        // The panel's own layer property decides which canvas it sits under.
        g.transform.SetParent(b.layer);
        g.transform.localPosition = Vector3.zero;
        b.init();
        panelDic.Add(plname, b);
        return panelDic[plname] as T;
    }

    /// <summary>
    /// Three paths: a cached panel is shown again; a load already tracked in sm.res.handdic is
    /// awaited and its result is set up; otherwise the asset is created. The TryGetValue checks
    /// before Add prevent a duplicate-key exception when two calls for the same type overlap across
    /// the awaits.
    /// </summary>
    public async Task<T> openPanel2<T>() where T : BasePanel
    {
        string plname = typeof(T).Name;
        if (panelDic.TryGetValue(plname,out BasePanel r))
        {
            panelDic[plname].show();
            // Only a reopened panel is switched to MagicLayer here; a newly built one keeps the
            // layer set on its asset.
            panelDic[plname].gameObject.layer = LayerMask.NameToLayer("MagicLayer");
            return panelDic[plname] as T;
        }
        if (sm.res.handdic.TryGetValue(plname, out AsyncOperationHandle c))
        {
            c = sm.res.handdic[plname];
            // The handle is read again from handdic after awaiting, and its Result is used as the
            // panel GameObject.
            await c.Task;
            c = sm.res.handdic[plname];
            GameObject go = (GameObject)c.Result;
            BasePanel b = go.GetComponent<BasePanel>();
            go.transform.SetParent(b.layer);
            go.transform.localPosition = Vector3.zero;
            b.init();
            b.show();
            if (!panelDic.TryGetValue(plname,out BasePanel q))
            {
                panelDic.Add(plname, b);
            }
            return panelDic[plname] as T;
        }
        else
        {
            GameObject g = await sm.res.createUIItem(plname);
            BasePanel b = g.GetComponent<BasePanel>();
            g.transform.SetParent(b.layer);
            g.transform.localPosition = Vector3.zero;
            b.init();
            b.show();
            if (!panelDic.TryGetValue(plname, out BasePanel q))
            {
                panelDic.Add(plname, b);
            }
            return panelDic[plname] as T;
        }
        
    }
    List<string> waitPanelList = new List<string>();
    List<string> waitMessage = new List<string>();
    /// <summary>
    /// Every request is queued with its message, but a panel opens at once only when the queue was
    /// empty; later ones wait for closeWaitPanel. For example, requests with A and then B show A,
    /// and closing it shows B 0.6 s later.
    /// </summary>
    public async void openWaitPanel<T>(string str="") where T : BasePanel
    {
        string plname = typeof(T).Name;
        waitPanelList.Add(plname);
        waitMessage.Add(str);
        if (waitPanelList.Count == 1)
        {
            await openPanel2<T>();
            // setMessage runs after the open completes, on the instance that panel<T> finds in the
            // cache.
            panel<T>().setMessage(str);
        }
    }

    public void closeWaitPanel<T>() where T : BasePanel
    {
        // The front entry is dropped without checking T, so each close must pair with one earlier
        // openWaitPanel; on an empty queue RemoveAt(0) throws.
        waitPanelList.RemoveAt(0);
        waitMessage.RemoveAt(0);
        if (waitPanelList.Count > 0)
        {
            // The 0.6 s delay lets the closing panel finish hiding before the next queued one
            // appears. A second close within the delay may have emptied the queue.
            sm.delay.AddTimeTask(async () =>
            {
                if (waitPanelList.Count == 0) return;
                string plname = waitPanelList[0];
                string str = waitMessage[0];
                // The next entry stays at the front of the queue until its own close; its panel is
                // reused from the cache or built like openPanel2's last path.
                if (panelDic.ContainsKey(plname))
                {
                    panelDic[plname].show();
                }
                else
                {
                    GameObject g = await sm.res.createUIItem(plname);
                    BasePanel b = g.GetComponent<BasePanel>();
                    g.transform.SetParent(b.layer);
                    g.transform.localPosition = Vector3.zero;
                    b.init();
                    b.show();
                    panelDic.Add(plname, b);
                }
                panelDic[plname].setMessage(str);

            },0.6f);

        }
    }

    /// <summary>
    /// Prebuilds a panel hidden and calls its frame method; it returns at once if the type is
    /// already cached, so frame runs only for the first build.
    /// </summary>
    public async void framing<T>() where T : BasePanel
    {
        string plname = typeof(T).Name;
        if (panelDic.ContainsKey(plname))
        {
            return;
        }
        GameObject g = await sm.res.createUIItem(plname);
        BasePanel b = g.GetComponent<BasePanel>();
        g.transform.SetParent(b.layer);
        b.hide(0);
        b.init();
        b.frame();
        panelDic.Add(plname, b);
    }
    public void closePanel<T>(BasePanel panel)
    {
        // Matches on the GameObject's name rather than on T, so the panel hides only if its name
        // equals its key; it stays cached for reuse.
        if (panelDic.ContainsKey(panel.name))
        {
            panelDic[panel.name].hide();
        }
    }
    /// <summary>
    /// Returns null when the type has not been built yet, which is why openWaitPanel awaits
    /// openPanel2 before calling this.
    /// </summary>
    public T panel<T>() where T : BasePanel
    {
        string p = typeof(T).Name;
        if (panelDic.TryGetValue(p, out BasePanel r))
        {
            return panelDic[p] as T;
        }
        return default;

    }
    public void tip(string text)
    {
        LoadTip(text);
        return;
    }
    /// <summary>
    /// Each tip builds a fresh TipUIItem under the middle layer; it hides itself after 0.6 s and is
    /// destroyed 2 s after being shown, so tips from quick repeated calls can overlap.
    /// </summary>
    private async void LoadTip(string desc1 = null)
    {
        GameObject p = await sm.res.createUIItem("TipUIItem");
        p.transform.SetParent(layer_panel);
        p.transform.localPosition = Vector3.zero;
        p.transform.localScale = Vector3.one;
        TipUIItem tip = p.GetComponent<TipUIItem>();
        tip.init();
        tip.showText(desc1);
        sm.delay.AddTimeTask(() => { tip.clear(); }, 2);
    }
}
