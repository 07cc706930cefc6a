/*
 * Tests the game's library components one at a time. Each test body is handed to Fresh.Run. Each
 * test builds the GameObjects it needs by hand, often with Child, or calls Play.Boot first when
 * the component needs the booted game behind sm and gm. Time is advanced only through
 * Player.Frame, Player.Run and Player.RunUntil, or through a component's own update method called
 * with a fixed step. So every position, count and visibility is checked at a known moment. A few
 * tests read back logged text through Player.Log, or a private field through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AbcSDKSpace;
using Cinemachine;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

/// <summary>The library components.</summary>
public class ComponentTests
{
    /// <summary>
    /// Put and get work on the same instance. putItem deactivates and unparents the coin, and
    /// getItemFromRes returns that very object, active again, found by its name.
    /// </summary>
    [Fact]
    public void PoolManagerReusesObjectsAndAgesThemOut() => Fresh.Run(static () =>
    {
        Play.Boot();
        var pool = new PoolManager();
        pool.init();
        var coin = Child(sm.ui.layer_top, "Coin");
        pool.putItem(coin);
        Assert.False(coin.activeSelf);
        Assert.Null(coin.transform.parent);
        Assert.Same(coin, pool.getItemFromRes("Coin"));
        Assert.True(coin.activeSelf);
        // the pre-pool keeps the object active, out of view, under its "(Clone)"-less name
        var fx = new GameObject("Fx(Clone)");
        pool.putItemToPrePool(fx);
        Assert.True(fx.activeSelf && fx.transform.position.x > 99999);
        Assert.Same(fx, pool.getItem("Fx").Result);
        pool.putItemToPrePool(fx);
        // Ageing is counted from the second putItemToPrePool. Four ticks of 1.1 s (4.4 s) leave
        // the object active and the fifth (5.5 s) deactivates it, so the pre-pool life lies
        // between those two times.
        for (int i = 0; i < 4; i++) pool.update2(1.1f);
        Assert.True(fx.activeSelf);
        pool.update2(1.1f);
        Assert.False(fx.activeSelf);
        // At 100 ticks (110 s) the object still exists after a frame, and at 130 ticks (143 s) it
        // is destroyed. Player.Frame runs before each check so the destroy has taken effect, and
        // the == null test relies on Unity's equality treating destroyed objects as null.
        for (int i = 0; i < 95; i++) pool.update2(1.1f);
        Player.Frame();
        Assert.True(fx != null);
        for (int i = 0; i < 30; i++) pool.update2(1.1f);
        Player.Frame();
        Assert.True(fx == null);
    });

    [Fact]
    public void TweenManagerMovesFromCurrentValueAndCallsBackOnce() => Fresh.Run(static () =>
    {
        var tw = new TweenManager();
        tw.init();
        var parent = new GameObject("p");
        parent.transform.position = new Vector3(10, 0, 0);
        var a = Child(parent.transform, "a").transform;
        var b = new GameObject("b").transform;
        var gone = new GameObject("gone");
        int done = 0, dead = 0;
        // a starts at its parent's origin, local (0,0,0), so halfway through its 1 s local tween
        // it sits at (1,0,0). b's 0.5 s world tween is at its end after one 0.5 s update, and its
        // scale, going from 1 to 3, reaches 2 at half time.
        tw.AddTweenPos(a, true, new Vector3(2, 0, 0), 1f, () => done++);
        tw.AddTweenPos(b, false, new Vector3(0, 4, 0), 0.5f);
        tw.AddTweenSacle(b, true, new Vector3(3, 3, 3), 1f);
        tw.AddTweenPos(gone.transform, true, Vector3.one, 1f, () => dead++);
        // The destroyed target's tween must drop out quietly. The Frame lets the Destroy take
        // effect before any Update2, and dead staying 0 shows its callback never runs.
        UnityEngine.Object.Destroy(gone);
        Player.Frame();
        tw.Update2(0.5f);
        Assert.True(a.localPosition == new Vector3(1, 0, 0) && b.position == new Vector3(0, 4, 0));
        Assert.True(b.localScale == new Vector3(2, 2, 2));
        Assert.Equal(0, done);
        // Three updates total 1.5 s, past a's 1 s. So a stops at local (2,0,0), which is world 10
        // + 2 = 12, and the extra update does not call done a second time.
        tw.Update2(0.5f);
        tw.Update2(0.5f);
        Assert.True(a.position == new Vector3(12, 0, 0));
        Assert.Equal(1, done);
        Assert.Equal(0, dead);
    });

    [Fact]
    public void MoveByBezierPassesThroughEverySampledPoint() => Fresh.Run(static () =>
    {
        Play.Boot();
        var go = new GameObject("curve");
        var mb = go.AddComponent<MoveByBezier>();
        Vector3 s = Vector3.zero, e = new Vector3(8, 0, 0), o = new Vector3(4, 8, 0);
        bool done = false, first = false;
        // Start (0,0,0), end (8,0,0), control (4,8,0), 0.8 s in 8 steps. SMTool.GetBezierPoint
        // takes t, start, control, end, so p0 is the curve at t = 1/8, the first step, which the
        // move must actually visit rather than jump past.
        mb.initLocalPos(s, e, o, 0.8f, 8, () => done = true);
        var p0 = SMTool.GetBezierPoint(1 / 8f, s, o, e);
        Assert.True(Player.RunUntil(() => { first |= go.transform.localPosition == p0; return done; }, 3));
        Assert.True(first, "the first sampled point was skipped");
        Assert.True(go.transform.localPosition == e);
        // a world move restarted halfway stops the first one: one callback, at the new end
        int calls = 0;
        // The second move begins at 0.4 s, half of 0.8, from wherever the object is then. Only its
        // callback may count, and the object must end at o, not at the first move's s.
        mb.initWorldPos_tween(e, s, o, 0.8f, 8, () => calls++);
        Player.Run(0.4f);
        mb.initWorldPos_tween(go.transform.position, o, e, 0.8f, 8, () => calls++);
        Player.Run(2);
        Assert.Equal(1, calls);
        Assert.True(go.transform.position == o);
    });

    [Fact]
    public void SMResAniFliesIconsThenGrantsTheItemOnce() => Fresh.Run(static () =>
    {
        Play.Boot();
        int gold = gm.playerData.ItemCount(ItemId.Gold);
        var ani = new SMResAni();
        // 25 gold fly as 10 icons. After 0.4 s they are still in flight and the balance is
        // unchanged, so the grant waits for the icons to arrive.
        ani.setItemAni(new Vector3(100, 100, 0), ItemId.Gold, 25);
        Player.Run(0.4f);
        GameObject[] Icons() => sm.ui.layer_top.Cast<Transform>().Where(t => t.name == "GoldIcon(Clone)").Select(t => t.gameObject).ToArray();
        Assert.Equal(10, Icons().Length);
        Assert.Equal(gold, gm.playerData.ItemCount(ItemId.Gold));
        Assert.True(Player.RunUntil(() => gm.playerData.ItemCount(ItemId.Gold) != gold, 3));
        // Every icon ends exactly on the position of the GamePanel gold label.
        var end = sm.ui.panel<GamePanel>().lbl_gold.transform.position;
        Assert.All(Icons(), g => Assert.True(g.transform.position == end));
        Assert.Equal(gold + 25, gm.playerData.ItemCount(ItemId.Gold));
        // the icons' shares add up to the amount: the last one takes what is left
        Assert.Equal(gold + 25, (int)typeof(SMResAni).GetField("curCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ani));
        // Two more seconds remove the icons without granting the amount a second time, and without
        // logging any error.
        Player.Run(2f);
        Assert.Empty(Icons());
        Assert.Equal(gold + 25, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void MeshManagerAveragesSharedVertexNormalsAndCachesByName() => Fresh.Run(static () =>
    {
        var mm = new GameObject("meshes").AddComponent<MeshManager>();
        var mesh = new Mesh { name = "cube" };
        // Vertices 0 and 1 share position zero, so their normals, right and up, are averaged to
        // (0.5,0.5,0), which is not renormalised (length about 0.707). Vertex 2 has no twin and
        // keeps forward.
        mesh.vertices = new[] { Vector3.zero, Vector3.zero, Vector3.right };
        mesh.normals = new[] { Vector3.right, Vector3.up, Vector3.forward };
        // getMesh returns the Mesh it was given, altered in place. A later call with another mesh
        // of the same name gets the cached first one back.
        Assert.Same(mesh, mm.getMesh(mesh));
        var n = mesh.normals;
        Assert.True(n[0] == new Vector3(0.5f, 0.5f, 0) && n[1] == n[0] && n[2] == Vector3.forward);
        Assert.Same(mesh, mm.getMesh(new Mesh { name = "cube" }));
    });

    [Fact]
    public void DrawInstanceBatchesActiveChildrenBy1023() => Fresh.Run(static () =>
    {
        // Player.Log is pointed at a StringWriter so the component's log output can be read back.
        var log = new StringWriter();
        Player.Log = log;
        var root = new GameObject("cubes");
        root.AddComponent<DrawInstance>();
        for (int i = 0; i < 1026; i++) Child(root.transform, "c" + i).AddComponent<MeshRenderer>();
        // 1026 children with renderers, the last one deactivated, leaves 1025 active. After a
        // frame each child's own Renderer is disabled.
        root.transform.GetChild(1025).gameObject.SetActive(false);
        Player.Frame();
        Assert.False(root.transform.GetChild(0).GetComponent<Renderer>().enabled);
        // 1025 active: one full batch of 1023, then the last index 1 of the rest
        Assert.Equal("aaaaaaaaaaaaaaaaaaa 1", log.ToString().Trim().Split('\n').Last().Trim());
        // With 1023 active, exactly one full batch, nothing is logged at all, so the line seen
        // above appears only with a partial last batch.
        root.transform.GetChild(0).gameObject.SetActive(false);
        root.transform.GetChild(1).gameObject.SetActive(false);
        log.GetStringBuilder().Clear();
        Player.Frame();
        Assert.Equal("", log.ToString());
    });

    [Fact]
    public void Image1ShowsOutsideItsMaskAndMask1PassesClicksOutside() => Fresh.Run(static () =>
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        var maskGo = Child(canvas.transform, "mask");
        var rect = maskGo.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 200);
        rect.position = new Vector3(500, 500, 0);
        // The mask's rect is 200 by 200 at (500,500). An Image1 under it gets stencil ref 1 with
        // NotEqual, so it draws where the mask has not written. One outside any mask keeps compare
        // function 0, which is Disabled in Unity's CompareFunction.
        var mask = maskGo.AddComponent<Mask1>();
        var inner = Child(maskGo.transform, "inner").AddComponent<Image1>();
        var mat = inner.materialForRendering;
        Assert.Equal((int)CompareFunction.NotEqual, mat.GetInt("_StencilComp"));
        Assert.Equal(1, mat.GetInt("_Stencil"));
        var free = Child(canvas.transform, "free").AddComponent<Image1>();
        Assert.Equal(0, free.materialForRendering.GetInt("_StencilComp"));
        // (550,520) lies within 100 of the centre on both axes and reports false, while (700,500)
        // lies outside and reports true. Once the mask is disabled, the inside point reports true
        // as well.
        Assert.False(mask.IsRaycastLocationValid(new Vector2(550, 520), null));
        Assert.True(mask.IsRaycastLocationValid(new Vector2(700, 500), null));
        mask.enabled = false;
        Assert.True(mask.IsRaycastLocationValid(new Vector2(550, 520), null));
    });

    [Fact]
    public void TilemapTestPlacesPrefabsAndNodesFromJson() => Fresh.Run(static () =>
    {
        // Each run works in its own temporary folder. It holds an empty prefab file under
        // Assets/Resources and a placeholder text for it, and the finally removes the folder even
        // when an assertion fails.
        var tmp = Path.Combine(Path.GetTempPath(), "tilemap-" + Guid.NewGuid().ToString("N"));
        try
        {
            Directory.CreateDirectory(Path.Combine(tmp, "Assets/Resources/content/rocks"));
            File.WriteAllText(Path.Combine(tmp, "Assets/Resources/content/rocks/RockPiece.prefab"), "");
            Directory.CreateDirectory(Path.Combine(tmp, "Placeholders"));
            File.WriteAllText(Path.Combine(tmp, "Placeholders/RockPiece.txt"), "# test prefab\n@keys content/rocks/RockPiece\nRockPiece\n");
            // Application.dataPath and Placeholders.Dir are pointed at that folder so the
            // component's resource lookups resolve there.
            Application.dataPath = Path.Combine(tmp, "Assets");
            Placeholders.Dir = Path.Combine(tmp, "Placeholders");
            var map = new GameObject("map");
            map.transform.position = new Vector3(10, 0, 0);
            map.AddComponent<Tilemap>();
            var t = map.AddComponent<TilemapTest>();
            t.node = new GameObject("node");
            t.parent = new GameObject("pieces");
            // One fog with a RockFake at (1,2) and two Tree pieces at (3,4) and (0,0).
            t.text = new TextAsset("{\"Fogs\":[{\"Pieces\":{\"RockFake\":[{\"X\":1,\"Y\":2}],\"Tree\":[{\"X\":3,\"Y\":4},{\"X\":0,\"Y\":0}]}}]}");
            Player.Frame();
            Assert.Empty(Player.Errors);
            var placed = t.parent.transform.Cast<Transform>().ToList();
            Assert.Equal(3, placed.Count);
            // Pieces come out in JSON order, each at the map position plus (X,Y): (10,0,0) + (1,2)
            // gives (11,2,0), (3,4) gives (13,4,0), and (0,0) gives the map origin. RockFake is
            // placed under the RockPiece resource key, and Tree as TreePiece.
            Assert.StartsWith("content/rocks/RockPiece", placed[0].name);
            Assert.True(placed[0].position == new Vector3(11, 2, 0));
            Assert.Equal(new[] { "TreePiece", "TreePiece" }, placed.Skip(1).Select(p => p.name));
            Assert.True(placed[1].position == new Vector3(13, 4, 0) && placed[2].position == new Vector3(10, 0, 0));
        }
        finally { Directory.Delete(tmp, true); }
    });

    [Fact]
    public void FallowLabelsFollowTargetOnScreenAndShowProgress() => Fresh.Run(static () =>
    {
        Play.Boot();
        var cam = Camera.main.transform;
        var target = new GameObject("target").transform;
        // The target is 50 units straight ahead of the main camera, so both labels land on the
        // screen centre (540,960). Moving it 5 units along the camera's right pushes them past x
        // 600, and clear hides a label.
        target.position = cam.position + cam.forward * 50;
        BaseFallowUI[] labels = { Label<CoinBuildFallow>(target), Label<TechBuildFallow>(target) };
        Player.Frame();
        Assert.All(labels, l => Assert.True(l.transform.position == new Vector3(540, 960, 0), l.transform.position.ToString()));
        target.position += cam.rotation * Vector3.right * 5;
        Player.Frame();
        Assert.All(labels, l => Assert.True(l.transform.position.x > 600));
        labels[0].clear();
        Assert.False(labels[0].gameObject.activeSelf);
    });

    /// <summary>
    /// Builds a label under layer_bottom with the pro fill and lbl_count text children, then binds
    /// it to the target, with setPro reached by reflection on the concrete type. The value 0.456
    /// gives a fill of 0.456 and the text 46%, rounded, unlike the 45% LoadingPanel shows for the
    /// same value.
    /// </summary>
    static BaseFallowUI Label<T>(Transform target) where T : BaseFallowUI
    {
        var go = Child(sm.ui.layer_bottom, typeof(T).Name);
        var pro = Child(go.transform, "pro").AddComponent<Image>();
        var lbl = Child(go.transform, "lbl_count").AddComponent<TextMeshProUGUI>();
        var f = go.AddComponent<T>();
        f.init(target);
        typeof(T).GetMethod("setPro").Invoke(f, new object[] { 0.456f });
        Assert.Equal(0.456f, pro.fillAmount);
        Assert.Equal("46%", lbl.text);
        return f;
    }

    [Fact]
    public void JoyPadShowsPadAndClampsStick() => Fresh.Run(static () =>
    {
        var root = new GameObject("JoyPad");
        var pad = Child(root.transform, "Pad");
        var stick = Child(pad.transform, "Stick");
        pad.SetActive(false);
        var jp = root.AddComponent<JoyPad>();
        stick.transform.localPosition = Vector3.one;
        jp.setPad(new Vector3(100, 200, 0));
        Assert.True(pad.activeSelf && pad.transform.position == new Vector3(100, 200, 0));
        Assert.True(stick.transform.localPosition == Vector3.zero);
        // setPad moves the pad to the point, shows it and recentres the stick. setStick (30,40),
        // length 50, is kept as it is. (300,400), length 500, is scaled down to length 80:
        // 300/500*80 = 48 and 400/500*80 = 64.
        jp.setStick(new Vector3(30, 40, 0));
        Assert.True(stick.transform.localPosition == new Vector3(30, 40, 0));
        jp.setStick(new Vector3(300, 400, 0));
        Assert.True(stick.transform.localPosition == new Vector3(48, 64, 0));
        jp.hidePad();
        Assert.False(pad.activeSelf);
    });

    [Fact]
    public void OnOffBtnShowsOneSide() => Fresh.Run(static () =>
    {
        var root = new GameObject("toggle");
        var on = Child(root.transform, "ON");
        var off = Child(root.transform, "OFF");
        var btn = root.AddComponent<OnOffBtn>();
        btn.init(true);
        Assert.True(on.activeSelf && !off.activeSelf);
        btn.reset(false);
        Assert.True(!on.activeSelf && off.activeSelf);
    });

    [Fact]
    public void TipUIItemShowsOneTextAtATimeThenGoes() => Fresh.Run(static () =>
    {
        Play.Boot();
        sm.ui.tip("hello");
        Player.Run(0.1f);
        var go = Player.Find("TipUIItem(Clone)");
        var tip = go.GetComponent<TipUIItem>();
        Assert.True(go.activeSelf);
        Assert.Equal("hello", SMTool.Find<TextMeshProUGUI>(go, "TMP").text);
        // While the tip is showing, showText refuses a second text and returns false. 0.7 s after
        // the first call the item is hidden and accepts a new text, and 1.5 s after that it is
        // destroyed.
        Assert.False(tip.showText("busy"));
        Player.Run(0.6f);
        Assert.False(go.activeSelf);
        Assert.True(tip.showText("again"));
        Player.Run(1.5f);
        Assert.True(go == null);
    });

    [Fact]
    public void LoadingPanelShowsProgressOnTopAndHides() => Fresh.Run(static () =>
    {
        Play.Boot();
        // initPanel gives a Task completed on later frames, so frames run until it is done.
        // SetLoadingProgress(0.456) shows 45%, truncated. hideLoading leaves the panel active, and
        // it is hidden within 0.6 s.
        var task = sm.ui.initPanel<LoadingPanel>();
        Assert.True(Player.RunUntil(() => task.IsCompleted, 2));
        var p = task.Result;
        Assert.Same(sm.ui.layer_top, p.transform.parent);
        var front = SMTool.Find<Image>(p.gameObject, "Front");
        var lbl = SMTool.Find<TextMeshProUGUI>(p.gameObject, "#Process");
        Assert.Equal(0f, front.fillAmount);
        Assert.Equal("0%", lbl.text);
        p.SetLoadingProgress(0.456f);
        Assert.Equal(0.456f, front.fillAmount);
        Assert.Equal("45%", lbl.text);
        p.hideLoading();
        Assert.True(p.gameObject.activeSelf);
        Player.Run(0.6f);
        Assert.False(p.gameObject.activeSelf);
    });

    [Fact]
    public void GuidePanelShowsOneGuideAtATime() => Fresh.Run(static () =>
    {
        Play.Boot();
        var g = sm.ui.panel<GuidePanel>();
        // The tap and move guides exclude each other: showing one hides the other, and
        // hideMoveGuide hides the move guide.
        GameObject tap = SMTool.Find(g.gameObject, "guideNode"), move = SMTool.Find(g.gameObject, "guideMoveNode");
        g.setMoveGuide();
        Assert.True(!tap.activeSelf && move.activeSelf);
        g.setGuid(true);
        Assert.True(tap.activeSelf && !move.activeSelf);
        g.setMoveGuide();
        g.hideMoveGuide();
        Assert.False(move.activeSelf);
    });

    [Fact]
    public void CameraManagerKeepsOneViewPerState() => Fresh.Run(static () =>
    {
        Play.Boot();
        var cm = sm.camera;
        // Live lists the active virtual cameras in order, and each state keeps one: Fly 1, Ready
        // 2, Wait 3, Finish none. setFar adds 5 on top of 3, setLine shows only _line, and turning
        // it off leaves 3 alone.
        string Live() => string.Join(",", new[] { "1", "2", "3", "4", "5", "_line" }.Where(n => Player.Find("CM vcam" + n).activeSelf));
        cm.showCam(GameState.Fly);
        Assert.Equal("1", Live());
        cm.showCam(GameState.Ready);
        Assert.Equal("2", Live());
        cm.showCam(GameState.Finish);
        Assert.Equal("", Live());
        cm.showCam(GameState.Wait);
        Assert.Equal("3", Live());
        cm.setFar(true);
        Assert.Equal("3,5", Live());
        cm.setLine(true);
        Assert.Equal("_line", Live());
        cm.setLine(false);
        Assert.Equal("3", Live());
        var look = new GameObject("look").transform;
        // setPlane aims vcam5 at the new transform, and vcam2's Follow does not become that
        // transform.
        cm.setPlane(look);
        Assert.Same(look, Player.Find("CM vcam5").GetComponent<CinemachineVirtualCamera>().LookAt);
        Assert.NotSame(look, Player.Find("CM vcam2").GetComponent<CinemachineVirtualCamera>().Follow);
    });

    [Fact]
    public void PanelTestStartsSdkThenReadsExperiments() => Fresh.Run(static () =>
    {
        // the SDK returns no layer1 experiment for this user
        ABetterChoiceAPI.Missing.Add("layer1");
        var log = new StringWriter();
        Player.Log = log;
        // PanelTest starts on its own once added. 0.1 s of frames is enough for the SDK start
        // message and the adcount track call to be logged, with no error even though layer1 is
        // missing.
        new GameObject("panelTest").AddComponent<PanelTest>();
        Player.Run(0.1f);
        Assert.Contains("SDK 初始化成功", log.ToString());
        Assert.Contains("track adcount", log.ToString());
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void TestScriptTweensItsObjectToThreeOverThreeSeconds() => Fresh.Run(static () =>
    {
        var go = new GameObject("go");
        new GameObject("Test").AddComponent<Test>().go = go;
        Player.Run(1.5f);
        // The object moves to (3,3,3) over 3 s, so at 1.5 s x is about 1.5, and the 0.05 margin
        // allows for frame steps. 3.1 s in total lands it exactly on the end.
        Assert.InRange(go.transform.localPosition.x, 1.45f, 1.55f);
        Player.Run(1.6f);
        Assert.True(go.transform.localPosition == new Vector3(3, 3, 3));
    });

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position at zero, so it
    /// starts at its parent's origin, as the tween test relies on.
    /// </summary>
    static GameObject Child(Transform parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }
}
