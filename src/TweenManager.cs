using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Linear position and scale tweens stepped by Update2's dt. Each starts from the value the
/// transform has when it is added and runs its callback once it arrives.
/// </summary>
public class TweenManager
{
    class TweenItem
    {
        public Transform tran;
        public Vector3 from;
        public Vector3 to;
        public float time;
        public float passed;
        public Action<Vector3> set;
        public Action cb;
    }

    List<TweenItem> tweens = new List<TweenItem>();

    public void init()
    {
        tweens.Clear();
    }

    public void Update2(float dt)
    {
        // Walks backwards; tweens that a callback adds land above i and start on the next Update2.
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            TweenItem t = tweens[i];
            // A destroyed object drops its tween without calling back.
            if (t.tran == null)
            {
                tweens.RemoveAt(i);
                continue;
            }
            t.passed += dt;
            float k = t.time > 0 ? Mathf.Min(t.passed / t.time, 1f) : 1f;
            t.set(Vector3.Lerp(t.from, t.to, k));
            if (k >= 1f)
            {
                tweens.RemoveAt(i);
                t.cb?.Invoke();
            }
        }
    }

    /// <summary>
    /// local true moves localPosition, false moves the world position.
    /// </summary>
    public void AddTweenPos(Transform tran, bool local, Vector3 target, float time, Action cb = null)
    {
        if (local)
            add(tran, tran.localPosition, target, time, v => tran.localPosition = v, cb);
        else
            add(tran, tran.position, target, time, v => tran.position = v, cb);
    }

    /// <summary>
    /// Always tweens localScale; local only keeps the call shape of AddTweenPos.
    /// </summary>
    public void AddTweenSacle(Transform tran, bool local, Vector3 target, float time, Action cb = null)
    {
        add(tran, tran.localScale, target, time, v => tran.localScale = v, cb);
    }

    void add(Transform tran, Vector3 from, Vector3 to, float time, Action<Vector3> set, Action cb)
    {
        tweens.Add(new TweenItem { tran = tran, from = from, to = to, time = time, set = set, cb = cb });
    }
}
