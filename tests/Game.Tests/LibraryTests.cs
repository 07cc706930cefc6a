/*
 * Checks the static helper classes one at a time: number and time formatting, random draws,
 * scene-tree search, prefs arrays and the two timer managers. Each Fact runs inside Fresh.Run, so
 * it starts from a fresh state. Most facts call a helper directly and compare exact strings or
 * vectors. The button and timer facts also advance frames through Player, because those helpers
 * react to frame updates and real time. Timers takes its operations as delegates, so one scripted
 * sequence holds DelayManager and TaskManager to the same queueing rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pure helpers.</summary>
public class LibraryTests
{
    /// <summary>
    /// Values under 1000 stay whole. One decimal is kept by default, so 1500 gives 1.5K and 2345678
    /// gives 2.3M. An explicit digit count of 2 rounds 12.345 to 12.35.
    /// </summary>
    [Fact]
    public void SMMathFormatsNumbersBySuffix() => Fresh.Run(static () =>
    {
        Assert.Equal("999", SMMath.numToStrKM(999));
        Assert.Equal("1.5K", SMMath.numToStrKM(1500));
        Assert.Equal("2.3M", SMMath.numToStrKM(2345678));
        Assert.Equal("12.35", SMMath.numToStrKM(12.345f, 2));
        // numToStrKM1 shifts the suffix table by its unit
        Assert.Equal("0", SMMath.numToStrKM1(0, 1, "K"));
        // With unit K the input is already counted in thousands: 5 reads as 5K, and 1500 thousand
        // becomes 1.5M. With an empty unit, 1,200,000 reads as 1.2M.
        Assert.Equal("5K", SMMath.numToStrKM1(5, 1, "K"));
        Assert.Equal("1.5M", SMMath.numToStrKM1(1500, 1, "K"));
        Assert.Equal("1.2M", SMMath.numToStrKM1(1_200_000, 1, ""));
        // This input is past the int range and still reaches the B suffix: 2,500,000,000 gives
        // 2.5B.
        Assert.Equal("2.5B", SMMath.numToStrKM1(2_500_000_000, 1, ""));
        // prefixFill pads with leading zeros to the given width, so 42 at width 4 gives 0042.
        Assert.Equal("0042", SMMath.prefixFill(42, 4));
    });

    [Fact]
    public void SMMathRotatesLikeAPairAndPacksCells() => Fresh.Run(static () =>
    {
        // The turn that carries right onto up is a quarter turn about z, and applying it to up
        // lands on -x. The check allows 1e-4 for float error.
        var r = SMMath.colRotate(Vector3.right, Vector3.up, Vector3.up);
        Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), r) < 1e-4f, r.ToString());
        // parallel pair: no cross product, the fallback axis turns by zero (their cosine rounds above 1)
        var same = SMMath.colRotate(new Vector3(0.1f, 0.1f, 0.1f), new Vector3(0.2f, 0.2f, 0.2f), new Vector3(1, 2, 3));
        // Both inputs point the same way, so the third vector must come back as it was, within the
        // same tolerance.
        Assert.True(Vector3.Distance(new Vector3(1, 2, 3), same) < 1e-4f, same.ToString());
        // The cell (3,7) packs to the single integer 307.
        Assert.Equal(307, SMMath.Vector2IntToInt(new Vector2Int(3, 7)));
    });

    [Fact]
    public void SMTimeFormatsClockAndDates() => Fresh.Run(static () =>
    {
        // Hours are written only when there are any. 3725 s is 1 h 2 min 5 s, giving 01:02:05,
        // while 125 s through the long overload gives just 02:05.
        Assert.Equal("01:02:05", SMTime.getTimeForHMS(3725));
        Assert.Equal("02:05", SMTime.getTimeForHMS(125L));
        var d = DateTime.Now;
        // nowDay is the local date as a yyyymmdd integer, rebuilt here from the parts of the same
        // DateTime.Now.
        Assert.Equal(d.Year * 10000 + d.Month * 100 + d.Day, SMTime.nowDay());
        // nowInt must fall between the Unix seconds read before the call and those read after it,
        // widened by one second on each side.
        Assert.InRange((double)SMTime.nowInt(), (d - DateTime.UnixEpoch).TotalSeconds - 1, (DateTime.Now - DateTime.UnixEpoch).TotalSeconds + 1);
        // All 20 returned strings must parse to dates between the start of the first year and the
        // last day of the second year, so the end year is included.
        var dates = SMTime.getRandomTime(2020, 2021, 20);
        Assert.Equal(20, dates.Count);
        Assert.All(dates, s => Assert.InRange(DateTime.Parse(s), new DateTime(2020, 1, 1), new DateTime(2021, 12, 31)));
    });

    [Fact]
    public void SMRandShuffleAndPickReachTheLastIndex() => Fresh.Run(static () =>
    {
        var orders = new HashSet<string>();
        var picks = new HashSet<int>();
        // With 200 draws over a two-item list, a possible order or pick that never shows up is
        // vanishingly unlikely: about 2 × 0.5^200.
        for (int i = 0; i < 200; i++)
        {
            var l = SMRand.shuffle(new List<int> { 1, 2 });
            orders.Add(string.Join(",", l));
            picks.Add(SMRand.randInArr(new List<int> { 1, 2 }));
        }
        // the old draw never reached the last index: a pair always came back reversed
        Assert.Equal(new[] { "1,2", "2,1" }, orders.OrderBy(s => s));
        // Both orders of the pair and both single picks have to appear.
        Assert.Equal(new[] { 1, 2 }, picks.OrderBy(x => x));
    });

    [Fact]
    public void SMRandWeightSkipsZeroWeightsAndFallsBackToFirst() => Fresh.Run(static () =>
    {
        var items = new List<string> { "a", "b", "c" };
        var seen = new HashSet<string>();
        // With weights 0, 3 and 1, item a must never come up. Item c has a one-in-four chance per
        // draw, so missing it in all 100 draws has odds of about 0.75^100.
        for (int i = 0; i < 100; i++) seen.Add(SMRand.randWeight(items, new List<int> { 0, 3, 1 }));
        Assert.Equal(new[] { "b", "c" }, seen.OrderBy(s => s));
        // When every weight is zero, the draw falls back to the first item.
        Assert.Equal("a", SMRand.randWeight(items, new List<int> { 0, 0, 0 }));
        // A count of 2 returns two items. With a at weight zero they must be exactly b and c, so
        // here the two picks are distinct.
        Assert.Equal(new[] { "b", "c" }, SMRand.randWeight(items, new List<int> { 0, 3, 1 }, 2).OrderBy(s => s));
        // The dictionary overload maps each key to its weight. Key a weighs 0, so c is the only
        // possible pick.
        Assert.Equal("c", SMRand.randWeight(new Dictionary<string, int> { ["a"] = 0, ["c"] = 5 }));
    });

    [Fact]
    public void SMToolFindsDepthFirstAndSetsTreeState() => Fresh.Run(static () =>
    {
        // The tree is root, holding a (which holds an inactive x), followed by a second x under
        // root that carries a Text.
        var root = new GameObject("root");
        var a = Child(root, "a");
        var hidden = Child(a, "x");
        hidden.SetActive(false);
        var later = Child(root, "x");
        later.AddComponent<Text>();
        // pre-order: the inactive x under a is found before the later sibling
        Assert.Same(hidden, SMTool.Find(root, "x"));
        // The typed search takes the first x found, which has no Text. It returns null rather than
        // moving on to the later x.
        Assert.Null(SMTool.Find<Text>(root, "x"));
        Assert.Null(SMTool.Find(root, "missing"));
        // MSetActive turns the inactive x back on.
        SMTool.MSetActive(hidden, true);
        Assert.True(hidden.activeSelf);
        // setLayer walks the whole subtree from the transform it is given, root included.
        SMTool.setLayer(5, root.transform);
        Assert.All(new[] { root, a, hidden, later }, g => Assert.Equal(5, g.layer));
    });

    [Fact]
    public void SMToolNumbersCurveAndImageFit() => Fresh.Run(static () =>
    {
        // reduceNum shortens thousands with a lowercase k and drops the fraction, so 1999 shows as
        // 1k, not 2k.
        Assert.Equal("999", SMTool.reduceNum(999));
        Assert.Equal("1k", SMTool.reduceNum(1999));
        // colTimes is checked pairwise: 3→3, 4→7, 8→15, 16→30, 31→99 and 120→120.
        Assert.Equal(new[] { 3, 7, 15, 30, 99, 120 }, new[] { 3, 4, 8, 16, 31, 120 }.Select(SMTool.colTimes));
        Vector3 s = Vector3.zero, c = new Vector3(2, 4, 0), e = new Vector3(4, 0, 0);
        // The points match the quadratic Bézier formula. t=0 and t=1 hit the endpoints, and t=0.5
        // gives 0.25s + 0.5c + 0.25e = (0,0,0) + (1,2,0) + (1,0,0) = (2,2,0).
        Assert.True(SMTool.GetBezierPoint(0, s, c, e) == s && SMTool.GetBezierPoint(1, s, c, e) == e);
        Assert.True(SMTool.GetBezierPoint(0.5f, s, c, e) == new Vector3(2, 2, 0));
        var img = new GameObject("img").AddComponent<Image>();
        img.gameObject.AddComponent<RectTransform>();
        var sp = new Sprite { rect = new Rect(0, 0, 200, 100) };
        // Fitting a 200x100 sprite into a 100x100 box gives a uniform scale of 0.5 on all three
        // axes, which is 100/200 on the wider side.
        SMTool.SetImageSize(img, sp, 100, 100);
        Assert.Same(sp, img.sprite);
        Assert.True(img.transform.localScale == new Vector3(0.5f, 0.5f, 0.5f));
    });

    [Fact]
    public void SMToolClickWiresButtonSwallowsDoubleTapAndClearsChildren() => Fresh.Run(static () =>
    {
        // The game is booted first; the rest of the fact drives taps and frames through Player.
        Play.Boot();
        var root = new GameObject("wiredRoot");
        var btn = Child(root, "wiredBtn");
        int n = 0;
        // click returns the named child and gives it a ButtonHandler that runs the action.
        Assert.Same(btn, SMTool.click(root, "wiredBtn", () => n++));
        Assert.NotNull(btn.GetComponent<ButtonHandler>());
        Assert.True(Player.Click("wiredBtn"));
        // A second tap straight away is swallowed. After 0.35 s of play the next tap counts again,
        // so the action has run twice in all.
        Assert.False(Player.Click("wiredBtn"));
        Player.Run(0.35f);
        Assert.True(Player.Click("wiredBtn"));
        Assert.Equal(2, n);
        // Unity destroys objects at the end of a frame, so childCount is checked only after
        // Player.Frame.
        SMTool.DestroyAllChildren(root.transform);
        Player.Frame();
        Assert.Equal(0, root.transform.childCount);
    });

    [Fact]
    public void PlayerPrefsXRoundTripsArraysAndDefaults() => Fresh.Run(static () =>
    {
        // SetVector3 reports success with true, and a key that was never set reads back as
        // Vector3.zero.
        Assert.True(PlayerPrefsX.SetVector3("v", new Vector3(1.5f, -2, 3)));
        Assert.Equal(new Vector3(1.5f, -2, 3), PlayerPrefsX.GetVector3("v"));
        Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("none"));
        // Bool arrays round-trip in order.
        PlayerPrefsX.SetBoolArray("b", true, false);
        Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("b"));
        PlayerPrefsX.SetIntArray("i", 4, 5, 6);
        // an empty array is refused and the old value stays
        Assert.False(PlayerPrefsX.SetIntArray("i"));
        // When the key exists, the default and length arguments have no effect: passing 0 and 1
        // still returns the stored 4, 5, 6.
        Assert.Equal(new[] { 4, 5, 6 }, PlayerPrefsX.GetIntArray("i", 0, 1));
        // A missing key gives an array of the requested length filled with the default, here 7
        // twice.
        Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 2));
        Assert.Equal(new[] { false, false }, PlayerPrefsX.GetBoolArray("none", false, 2));
        // With the default separator, inner spaces survive, so "a b" stays one entry.
        PlayerPrefsX.SetStringArray("s", "a b", "c");
        Assert.Equal(new[] { "a b", "c" }, PlayerPrefsX.GetStringArray("s"));
        // With ',' as the separator on both the write and the read, the stored values win over the
        // default d and the length 3.
        PlayerPrefsX.SetStringArray("t", ',', "x", "y");
        Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("t", ',', "d", 3));
        // A missing key with no separator given returns two copies of d.
        Assert.Equal(new[] { "d", "d" }, PlayerPrefsX.GetStringArray("none", "d", 2));
    });

    [Fact]
    public void DelayAndTaskManagersRunDueTasksOnRealTime() => Fresh.Run(static () =>
    {
        // DelayManager needs init before use, and its Update takes a delta, passed as 0 here.
        // TaskManager is stepped through Update2 instead. Both are then held to the same script.
        var d = new DelayManager();
        d.init();
        Timers(d.AddTimeTask, d.DeleteTimeTaskByID, d.CheckTaskExistByID, () => d.Update(0), d.DeleteAllTask);
        var t = new TaskManager();
        Timers(t.AddTimeTask, t.DeleteTimeTaskByID, t.CheckTaskExistByID, t.Update2, t.DeleteAllTask);
    });

    /// <summary>
    /// Takes a manager's add (callback, delay in seconds, id), delete-by-id, exists, single-update
    /// and clear-all operations. Ids 1 to 3 are looked up later; -1 marks tasks that are never
    /// looked up by id.
    /// </summary>
    static void Timers(Action<Action, double, int> add, Action<int> delete, Func<int, bool> exists, Action update, Action clear)
    {
        var log = new List<string>();
        // Each step runs one Player frame and then one manager update, so real time moves on
        // between updates.
        void Step() { Player.Frame(); update(); }
        float t0 = Time.realtimeSinceStartup;
        add(() => log.Add("a"), 0.5, 1);
        add(() => log.Add("b"), 0.1, 2);
        // Task c, due after 0.2 s, adds task d with no delay from inside its own callback.
        add(() => { log.Add("c"); add(() => log.Add("d"), 0, -1); }, 0.2, -1);
        delete(2);
        // a deletion is queued: the task is still listed until the next update, and never fires
        Assert.True(exists(2));
        Step();
        Assert.False(exists(2));
        while (log.Count == 0) Step();
        // Task b was deleted, so the first entry is c at about 0.2 s, not b at 0.1 s.
        Assert.Equal(new[] { "c" }, log);
        Assert.InRange(Time.realtimeSinceStartup - t0, 0.19f, 0.25f);
        // a task added by a callback waits for the next update
        Step();
        Assert.Equal(new[] { "c", "d" }, log);
        while (log.Count == 2) Step();
        // Task a, due at 0.5 s, lands between 0.49 and 0.55 s after the start.
        Assert.Equal(new[] { "c", "d", "a" }, log);
        Assert.InRange(Time.realtimeSinceStartup - t0, 0.49f, 0.55f);
        // Task e has no delay but is cleared before any update runs, so it neither fires nor stays
        // listed, and the log keeps c, d and a.
        add(() => log.Add("e"), 0, 3);
        clear();
        Step();
        Assert.False(exists(3));
        Assert.Equal(3, log.Count);
        // a due callback that clears the list drops the other due task, and the update goes on
        add(() => log.Add("f"), 0, -1);
        add(clear, 0, -1);
        Step();
        // Task f is added before the clearing task and both fall due in the same update, yet the
        // log still holds only three entries.
        Assert.Equal(3, log.Count);
    }

    /// <summary>
    /// SetParent appends the new object as the last sibling, so siblings keep their creation order
    /// for the pre-order search.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }
}
