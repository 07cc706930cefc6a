/*
 * Scene and UI helpers: name lookup by depth-first search, button wiring with a click sound and a
 * short lockout, UI raycasts at the mouse, a quadratic Bezier point, number and layer utilities,
 * image fitting and a count-to-tier mapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SMTool
{
    //寻找节点
    public static GameObject Find(GameObject root, string name) {
        // Searches root and its descendants depth-first, root before children and each child's
        // whole subtree before the next, and returns the first object whose name matches, or null.
        return Find0(Dfs, root, name);
    }

    public static T Find<T>(GameObject root, string name)where T:Component {
        return Find0<T>(Dfs, root, name);
    }

    delegate GameObject Search(GameObject root, string name);
    static GameObject Find0(Search search, GameObject root, string name) {
        var go = search(root, name);
        // Unity's bool test also treats destroyed objects as missing.
        if (!go) return null;
        return go;
    }
    static T Find0<T>(Search search, GameObject root, string name) where T:Component {
        var go = search(root, name);
        // A missing object gives null; otherwise the result is the match's T component, which may
        // itself be null.
        if (!go) return default(T);
        return go.GetComponent<T>();
    }

    static GameObject Dfs(GameObject root, string name) {
        return Dfs0(root, name);
    }

    static GameObject Dfs0(GameObject root, string name) {
        if(root.name == name) {
            return root;
        }
        foreach (Transform item in root.transform) {
            var go = Dfs0(item.gameObject, name);
            if (go) {
                return go;
            }
        }
        return null;
    }

    //给按钮添加回调
    public static GameObject click(GameObject go, Action ac, ButtonSoundType type = ButtonSoundType.Click)
    {
        var btn = go.GetComponent<Button>();
        if (!btn)
        {
            btn = go.AddComponent<Button>();
        }

        // ButtonHandler is added only when the object has no Animation component.
        if (go.GetComponent<Animation>() == null)
        {
            go.AddComponent<ButtonHandler>();
        }

        // Every call adds another listener, so wiring the same button twice runs ac twice per
        // click.
        btn.onClick.AddListener(() =>
        {
            sm.audio.playSound("click", true);
            // Disables the button for 0.3 seconds before running ac, so taps in that window are
            // ignored.
            btn.interactable = false;
            sm.delay.AddTimeTask(() =>
            {
                btn.interactable = true;
            }, 0.3f);
            ac();
        });
        return go;
    }
    //根据名称查找物体
    public static GameObject click(GameObject go, string targetName, Action ac,
        ButtonSoundType type = ButtonSoundType.Click)
    {
        // targetName must exist under go: a miss leaves o null and the next line throws. The found
        // object is returned, not go.
        var o = SMTool.Find(go, targetName);
        var btn = o.GetComponent<Button>();
        if (!btn)
        {
            btn = o.AddComponent<Button>();
        }

        if (o.GetComponent<Animation>() == null)
        {
            o.AddComponent<ButtonHandler>();
        }

        btn.onClick.AddListener(() =>
        {
            sm.audio.playSound("click", true);
            //防止csv的过场连击效果
            btn.interactable = false;
            sm.delay.AddTimeTask(() =>
            {
                btn.interactable = true;
            }, 0.3f);
            ac();
        });
        return o;
    }

    #region UI交互射线方法

    /// <summary>
    /// 检测鼠标是否在UI上
    /// </summary>
    public static GameObject GetOverUI()
    {
        //创建一个点击事件
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        //射线检测是否碰到UI
        List<RaycastResult> results = new List<RaycastResult>();
        //射线的结果保存在results中
        EventSystem.current.RaycastAll(eventData, results);
        // RaycastAll sorts hits front to back, so index 0 is the topmost UI element.
        if (results.Count != 0)
        {
            return results[0].gameObject;
        }

        return null;
    }

    /// <summary>
    /// 检测鼠标是否在UI上,并返回数组
    /// </summary>
    public static List<RaycastResult> GetOverUIGames()
    {
        //创建一个点击事件
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        //射线检测是否碰到UI
        List<RaycastResult> results = new List<RaycastResult>();
        //射线的结果保存在results中
        EventSystem.current.RaycastAll(eventData, results);
        // Returns null rather than an empty list when nothing is hit.
        if (results.Count != 0)
        {
            return results;
        }

        return null;
    }
    #endregion
    
    public static Vector3 GetBezierPoint(float t,  Vector3 start, Vector3 center, Vector3 end)
    {
        // t = 0 gives start, t = 1 gives end, and t = 0.5 gives a quarter of start, half of center
        // and a quarter of end; center steers the curve but is not on it.
        return (1 - t) * (1 - t) * start + (2 * t * (1 - t)) * center + t * t * end;
    }


    public static string reduceNum(int num)
    {
        if (num < 1000)
        {
            return num.ToString();
        }
        else
        {
            // Integer division truncates: 1999 gives "1k" and 12345 gives "12k".
            return (num / 1000).ToString() + "k";
        }
    }

    public static void MSetActive(GameObject go, bool state)
    {
        // Skips null or destroyed objects and avoids SetActive when the state already matches.
        if (go && go.activeSelf!=state)
        {
            go.SetActive(state);
        }
    }

    public static void setLayer(int layer, Transform item)
    {
        item.gameObject.layer = layer;
        if (item.childCount > 0)
        {
            for (int i = 0; i < item.transform.childCount; i++)
            {
                setLayer(layer, item.GetChild(i));
            }
        }
    }

    /// <summary>
    /// 使图片大小根据宽高比例进行等比缩放
    /// </summary>
    /// <param name="img"></param>
    /// <param name="sp"></param>
    /// <param name="maxWidth"></param>
    /// <param name="maxHeight"></param>
    public static void SetImageSize(UnityEngine.UI.Image img, Sprite sp, float maxWidth,
        float maxHeight)
    {
        //倍率
        float width = sp.rect.width;
        float height = sp.rect.height;

        float scalew = maxWidth / width;
        // Takes the smaller ratio so the image fits both limits: a 200 by 100 sprite with max 100
        // by 100 gets 0.5. SetNativeSize then sizes the rect to the sprite's pixels and the scale
        // shrinks it.
        float scaleh = Math.Min(maxHeight / height, scalew);
        img.sprite = sp;

        img.transform.localScale = new Vector3(scaleh, scaleh, scaleh);
        img.SetNativeSize();
    }

    /// <summary>
    /// 销毁所有节点
    /// </summary>
    /// <param name="parent"></param>
    public static void DestroyAllChildren(Transform parent)
    {
        foreach (Transform element in parent)
        {
            sm.res.destroyGameObject(element.gameObject);
        }
    }
    
    
    /// <summary>
    /// 映射对应的buff次数
    /// </summary>
    public static int colTimes(int t)
    {
        // Rounds up to a tier: 4 to 7 give 7, 8 to 15 give 15, 16 to 30 give 30 and 31 to 99 give
        // 99; values of 3 or less and above 99 come back unchanged.
        if (t > 3)
        {
            if (t <= 7)
            {
                t = 7;
            }
            else if (t <= 15)
            {
                t = 15;
            }
            else if (t <= 30)
            {
                t = 30;
            }
            else if (t <= 99)
            {
                t = 99;
            }
        }

        return t;
    }


}
