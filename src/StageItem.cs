/*
 * Runs one stage in which a plane is pulled back between two rope anchors and launched toward
 * endNode along the z axis. init reads stage lighting, finds the child objects and calls
 * resetStage, which hides every area and loads the plane prefab through changePlane. The gameState
 * setter drives the flow: Ready re-enables dragging, Fly swaps ads and shoots the plane along dir
 * (set by setPlanePos while dragging), and Finish calls end for the win or result panels. Update
 * redraws the ropes and, during Fly, tracks the remaining distance and shows or hides areas near
 * the plane. Because maxDis - dis reduces to the plane's z, the distance flown equals the plane's
 * z position.
 */
using Cinemachine;
using DG.Tweening;
using Highlighters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class StageItem : MonoBehaviour
{
    public Vector3 planePos;
    public PlaneControl plane;
    /// <summary>
    /// Each AreaItem found by resetStage sits in exactly one of these two lists; setArea moves
    /// items between them.
    /// </summary>
    private List<AreaItem> unShowAreas = new List<AreaItem>();
    private List<AreaItem> showAreas = new List<AreaItem>();
    public bool isPlayingSound = false;
    public GameObject waterFx;
    private GameState _gameState;
    /// <summary>
    /// Only used to tell a Fly entered through ResumeFly from a real launch, so a resume does not
    /// shoot again or send launch statistics.
    /// </summary>
    private GameState lastGameStage;
    /// <summary>
    /// Opens the guide panel and turns the guide on; the setter calls it without awaiting.
    /// </summary>
    async private Task showGuide()
    {
        await sm.ui.openPanel2<GuidePanel>();
        sm.ui.panel<GuidePanel>().setGuid(true);
    }
    public GameState gameState
    {
        get
        {
            return _gameState;
        }
        set
        {
            _gameState = value;
            // The guide appears on each entry to Ready until guideShootCount reaches the
            // configured guideShootCount.
            if (gm.playerData.guideShootCount < FactorManager.Instance.guideShootCount && value == GameState.Ready)
            {
                showGuide();
            }
            // Every state change disables dragging, and only Ready turns it back on, after a 1 s
            // delay.
            sm.clickSys.canDrag = false;
            if (value == GameState.Ready)
            {
                sm.delay.AddTimeTask(() =>
                {
                    sm.clickSys.canDrag = true;
                }, 1f);
            }
            if (value == GameState.Fly)
            {
                Debug.Log("--------11111111111111");
                Debug.Log("---------关闭主页广告");
                PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL3);
                PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR3);
                // When showADTime is set, the banner is shown only if showAD is also true; when it
                // is not set, the banner is always shown.
                if(FactorManager.showADTime){
                   if(FactorManager.showAD){
                      PlatformWeixin.showCustomAd(FactorManager.nativeAdId_BN);
                   }
                }else{
                    PlatformWeixin.showCustomAd(FactorManager.nativeAdId_BN);
                }

                //上个状态是“继续飞行”
                if (lastGameStage == GameState.ResumeFly)
                {
                    lastGameStage = GameState.None;
                }
                else
                {
                    Debug.Log("发射方向"+ dir);
                    Statistiscs.smCusOnceEvent("4100" + gm.stage.statisIndex);
                    Statistiscs.smCusEvent("4200"+gm.stage.statisIndex.ToString());
                    // Each real launch counts one guided shot until the threshold is reached, and
                    // hides the guide.
                    if (gm.playerData.guideShootCount < FactorManager.Instance.guideShootCount)
                    {
                        sm.ui.panel<GuidePanel>()?.setGuid(false);
                        gm.playerData.guideShootCount++;
                    }
                    plane.shoot(dir);
                    // follow 2 makes Update draw the ropes with init2 to the plane for 0.3 s.
                    // After that, follow 0 stops the updates and the ropes go back to rest: line1
                    // spans the two anchors and line2 collapses onto linePos2.
                    follow = 2;
                    sm.delay.AddTimeTask(() =>
                    {
                        follow = 0;
                        line1.init1(linePos1.transform.position, linePos2.transform.position);
                        line2.init1(linePos2.transform.position, linePos2.transform.position);
                    }, 0.3f);
                }
            }
            if (value == GameState.Finish)
            {
                sm.ui.panel<GuidePanel>()?.hideMoveGuide();
                end();
            }
            if (value == GameState.PuaseFly)
            {
                // Freezes scaled time for the pause; ResumeFly sets it back to 1.
                Time.timeScale = 0;
            }
            if (value == GameState.ResumeFly)
            {
                Time.timeScale = 1;
                lastGameStage = GameState.ResumeFly;
                // The nested call runs the whole Fly path first. The outer call then finishes with
                // value still ResumeFly, so GamePanel and the camera receive Fly and then
                // ResumeFly.
                gameState = GameState.Fly;
            }
            // Runs on every state change: the panel and camera follow the new state, and
            // haveUseFirstSpeed is cleared.
            sm.ui.panel<GamePanel>().setType(value);
            sm.ui.panel<GamePanel>().haveUseFirstSpeed = false;
            sm.camera.showCam(value);
        }
    }
    /// <summary>
    /// Floating distance label taken from the pool by end; collect returns it.
    /// </summary>
    private GameObject ft;
    private List<GoldParticle> golds = new List<GoldParticle>();
    /// <summary>
    /// Gathers the gold particles spawned by end's result branch, empties the list and returns the
    /// floating text to the pool. It relies on end having set ft.
    /// </summary>
    public void collect()
    {
        foreach (GoldParticle item in golds)
        {
            item.collect1();
        }
        golds.Clear();
        sm.pool.putItem(ft);
    }
    /// <summary>
    /// Set by stop and cleared by resetStage. While it is set, end only hides the banner ad and
    /// returns.
    /// </summary>
    public bool isStop = false;
    public GameObject endNode;
    public GameObject bestDis;
    public void stop()
    {
        isStop = true;
        sm.ui.panel<GuidePanel>()?.hideMoveGuide();
    }
    /// <summary>
    /// Called from the setter without awaiting. The pool and panel awaits let the frame go on while
    /// effects load.
    /// </summary>
    async private void end()
    {
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_BN);
        if (isStop)
        {
            return;
        }
        Vector3 pos = plane.transform.position;
        // A landing in water moves the splash effect to the plane's x and z, keeps the effect's
        // own height, and plays it.
        if (waterFx != null && plane.isINWater)
        {
            pos.y = this.waterFx.transform.position.y;
            waterFx.transform.position = pos;
            waterFx.GetComponent<ParticleSystem>().Play();
        }
        sm.ui.panel<GuidePanel>()?.hideMoveGuide();
        // This holds only when dis is 0 or below, which Update guarantees by clamping once the
        // plane passes endNode. For example, maxDis 300 and dis 0 gives 300 >= 300, a win; dis 40
        // gives 260, a result screen.
        if (maxDis - dis >= maxDis)
        {
            Debug.Log("----即将展示胜利页面----");
            await sm.ui.openPanel2<WinPanel>();
        }
        else
        {
            Debug.Log("----失败结算---------");
            Debug.Log("-------展示左右竖排三格子，底部横排五个多格子-，插屏-----");
            
            bool isNewR = false;
            // A new record needs more whole metres than the stored best. The best is saved, the
            // wall marker moves to the landing point, and a pooled effect plays and is returned
            // after 2 s.
            if ((int)(maxDis - dis) > gm.stage.bestDis)
            {
                isNewR = true;
                gm.stage.bestDis = (int)(maxDis - dis);
                bestDis.transform.position = pos;
                flag_recordPoint.SetActive(true);
                Debug.Log("场景加载flag_recordPoint22222" + (maxDis).ToString()+ "   dis   " + dis.ToString() + " gm.stage.bestDis  " + gm.stage.bestDis.ToString());
                GameObject fxGo = await sm.pool.getItem("NewRecordFx");
                fxGo.transform.SetParent(transform);
                fxGo.transform.position = pos;
                fxGo.GetComponent<ParticleSystem>().Play();
                sm.delay.AddTimeTask(() =>
                {
                sm.pool.putItem(fxGo);
                },2.0f);
            }
            flag.SetActive(true);
            flag.transform.position = pos;
            biaojiAni.Play("biaoji");
            sm.audio.playSound("flag", true);

            // The base reward equals the whole metres flown, as shown. The extra reward is that
            // amount scaled by the Income buff and floored at 0. For example, 137 flown at 1.5 gives
            // 137 and 206.
            int reward = (int)(maxDis - dis);
            int extraReward = (int)Math.Round(reward * gm.buff.getValue(BuffType.Income));

            if (extraReward < 0)
            {
                extraReward = 0;
            }
            // One gold particle for every 10 extra reward, capped at 10. For example, 206 gives j
            // = 20, capped to 10 particles, and 45 gives 4. Each particle is awaited in turn.
            for (int j = extraReward / 10, i = 0; i < j && i < 10; i++)
            {
                GameObject go = await sm.pool.getItem("GoldParticle");
                GoldParticle item = go.GetComponent<GoldParticle>();
                go.transform.SetParent(transform);
                item.init(flag_disPoint.transform.position);
                golds.Add(item);
            }
            ft = await sm.pool.getItem("FloatingText");
            ft.transform.SetParent(transform);
            ft.transform.position = flag_disPoint.transform.position;
            ft.GetComponent<FloatingText>().init((int)(maxDis - dis));

            // reward and extraReward are captured now, but the distance argument is recomputed
            // from dis when the panel opens 1.5 s later.
            sm.delay.AddTimeTask(async () =>
            {
                await sm.ui.openPanel2<ResultPanel>();
                sm.ui.panel<ResultPanel>().setRewad(reward, extraReward, (int)(maxDis - dis), isNewR);
            }, 1.5f);
        }
    }
    /// <summary>
    /// Launch vector written by setPlanePos and read when the state becomes Fly.
    /// </summary>
    public Vector3 dir;
    /// <summary>
    /// Seconds spent in Fly, reset only by resetStage; a stopped plane ends the flight only after
    /// more than 2 s.
    /// </summary>
    public float checkFail = 0;
    /// <summary>
    /// Must run before resetStage and changePlane, because they use flag, flag_recordPoint, the
    /// line objects and sm.camera found here.
    /// </summary>
    public void init()
    {
        changeEnvironmentColor();

        flag = SMTool.Find(gameObject, "FlagPole");
        biaoji = SMTool.Find(gameObject, "biaoji");
        flagAni = flag.GetComponent<Animation>();
        biaojiAni = biaoji.GetComponent<Animation>();
        flag_disPoint = SMTool.Find(flag, "DistanceCounterLabelPoint");
        flag_recordPoint = SMTool.Find(flag, "NewRecordLabelPoint");

        bestDis = SMTool.Find(gameObject, "BestDistanceWall");
        // Because distance flown equals the plane's z, the wall sits at the best distance; a best
        // of 0 hides it.
        bestDis.transform.position = new Vector3(0, 0, gm.stage.bestDis);
        bestDis.SetActive(true);
        if (gm.stage.bestDis == 0)
        {
            bestDis.SetActive(false);
        }

        // maxDis is endNode's z, so the remaining distance is maxDis minus the plane's z.
        maxDis = endNode.transform.position.z;

        linePos1 = SMTool.Find(gameObject, "linePos1");
        linePos2 = SMTool.Find(gameObject, "linePos2");

        List<MeshRenderer> mi1 = linePos1.GetComponentsInChildren<MeshRenderer>().ToList();
        List<MeshRenderer> mi2 = linePos2.GetComponentsInChildren<MeshRenderer>().ToList();

        // Only renderers whose names start with Rope, under either anchor, get the tier material
        // in changeRopeMat.
        foreach (var item in mi1)
        {
            if (item.name.StartsWith("Rope"))
            {
                ropeLine.Add(item);
            }
        }
        foreach (var item in mi2)
        {
            if (item.name.StartsWith("Rope"))
            {
                ropeLine.Add(item);
            }
        }
        line1 = SMTool.Find<LineCy>(gameObject, "line1");
        line2 = SMTool.Find<LineCy>(gameObject, "line2");

        // The stage's own camera manager replaces sm.camera and is set up before any state change
        // uses it.
        sm.camera  = SMTool.Find<CameraManager>(gameObject, "camManager");
        sm.camera.init();
        Debug.Log("场景加载resetStage");
        resetStage();
    }
    GameObject linePos1;
    GameObject linePos2;

    LineCy line1;
    LineCy line2;
    GameObject flag;
    GameObject biaoji;
    GameObject flag_disPoint;

    private GameObject flag_recordPoint;
    private Animation flagAni;
    private Animation biaojiAni;
    List<MeshRenderer> ropeLine = new List<MeshRenderer>();
    List<PlaneControl> planes = new List<PlaneControl>();
    List<int> soundCount = new List<int>();

    public void resetStage()
    {
        Debug.Log("isPlayingSound=false");
        isPlayingSound = false;
        soundCount.Clear();
        isStop = false;
        flag_recordPoint.SetActive(false);
        Debug.Log("场景加载flag_recordPoint" + flag_recordPoint.active);
            GameObject areas = SMTool.Find(gameObject, "areas");
            unShowAreas.Clear();
            showAreas.Clear();
            // Every AreaItem child of areas starts hidden in unShowAreas; children without one are
            // ignored.
            for (int i = 0; i < areas.transform.childCount; i++)
            {
                AreaItem item = areas.transform.GetChild(i).GetComponent<AreaItem>();
                if (item)
                {
                    item.gameObject.SetActive(false);
                    unShowAreas.Add(item);
                }
            }
        checkFail = 0;
        flag.SetActive(false);
        // Old planes are hidden and forgotten here; changePlane fills the list again from the new
        // prefab.
        foreach (PlaneControl item in planes)
        {
            item.gameObject.SetActive(false);
        }
        planes.Clear();
        changePlane();
    }
    /// <summary>
    /// This is not awaited by its callers. While the A/B choice is not initialised it schedules a
    /// retry every 0.1 s and returns; the retry does the work.
    /// </summary>
    async private Task changePlane()
    {
        if (!AbChoiceManager.Instance.isInit)
        {
            Debug.Log("等待abChoice");
            sm.delay.AddTimeTask(() =>
            {
                changePlane();
            }, 0.1f);
            return;
        }
        // The old plane node stays alive until the new one is fully set up, and is destroyed at
        // the end.
        GameObject prePlane = planeNode;
        planeNode = await sm.res.createNormalItem(FactorManager.Instance.planeList[gm.stage.colStageId()]);
        planeNode.transform.parent = transform;
        planeNode.transform.position = planePos;
        Loading.instance.hideLoading();
        sm.ui.panel<LoadingPanel>()?.hideLoading();
        if (!sm.stage.isFirst)
        {
            sm.ui.panel<GamePanel>().setBlack(false);
        }
        CinemachineVirtualCamera[] cvs = planeNode.transform.GetComponentsInChildren<CinemachineVirtualCamera>();
        int dex = 0;
        // PlaneControl children take the virtual cameras in order, so the n-th plane gets the n-th
        // camera, which starts inactive. The prefab needs at least as many cameras as PlaneControl
        // children.
        for (int i = 0; i < planeNode.transform.childCount; i++)
        {
            PlaneControl item = planeNode.transform.GetChild(i).GetComponent<PlaneControl>();
            if (item)
            {
                cvs[dex].gameObject.SetActive(false);
                item.cam = cvs[dex++];
                planes.Add(item);
            }
        }
        line1.init();
        line2.init();

        changeRopeMat();
        // Enters Wait with the ropes following the plane (follow 1). A player with no guided shots
        // yet goes straight to Ready.
        gameState = GameState.Wait;
        setPlane(false);
        follow = 1;
        if (gm.playerData.guideShootCount == 0)
        {
            gameState = GameState.Ready;
        }
        if (prePlane != null)
        {
            Destroy(prePlane);
        }
        setArea();
    }
    /// <summary>
    /// The Begin buff level picks the rope material: 5 or less gives index 0, 6–10 gives 1, 11–15
    /// gives 2, and anything higher gives 3. For example, level 12 gives lineMats[2].
    /// </summary>
    private void changeRopeMat()
    {
        int level = gm.buff.getLevel(BuffType.Begin);
        Material mat;
        if (level <= 5)
        {
            mat = sm.mat.lineMats[0];
        }
        else if (level <= 10)
        {
            mat = sm.mat.lineMats[1];
        }
        else if (level <= 15)
        {
            mat = sm.mat.lineMats[2];
        }
        else
        {
            mat = sm.mat.lineMats[3];
        }
        foreach (MeshRenderer item in ropeLine)
        {
            item.sharedMaterial = mat;
        }
    }

    private void changeEnvironmentColor()
    {

        //读取环境光线
        var config = gm.tbl.cfg.GetStageList().Find((a) => a.level == gm.stage.colStageId()+1);
        // Colours are stored as "r|g|b" in 0–255 and divided by 255; for example, "255|51|0" gives
        // (1, 0.2, 0). A sky value with one part switches ambient lighting to the skybox instead.
        var sky = config.skyColor.Split("|");

        if (sky.Length >1)
        {
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = new Color(float.Parse(sky[0]) / 255, float.Parse(sky[1]) / 255, float.Parse(sky[2]) / 255);

            var equator = config.equatorColor.Split("|");
            RenderSettings.ambientEquatorColor = new Color(float.Parse(equator[0]) / 255, float.Parse(equator[1]) / 255, float.Parse(equator[2]) / 255);

            var ground = config.groundColor.Split("|");
            RenderSettings.ambientGroundColor = new Color(float.Parse(ground[0]) / 255, float.Parse(ground[1]) / 255, float.Parse(ground[2]) / 255);

            var fogColor = config.fogColor.Split("|");

            // Fog needs at least three colour parts; otherwise fog is turned off.
            if(fogColor.Length > 2)
            {
                RenderSettings.fog = true;
                //fog color
                RenderSettings.fogColor = new Color(float.Parse(fogColor[0]) / 255, float.Parse(fogColor[1]) / 255, float.Parse(fogColor[2]) / 255);
            }
            else
            {
                RenderSettings.fog = false;
            }
            
        }else
        {
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
        }
    }
    /// <summary>
    /// Distance left from the plane to endNode along z, clamped at 0 by Update.
    /// </summary>
    private float dis;
    private float maxDis;
    private GameObject planeNode;
    /// <summary>
    /// The Plane buff level maps to a plane index: 5 or less gives 0, 6–10 gives 1, 11–15 gives 2,
    /// 16–20 gives 3, and anything higher gives 4. An index past the list falls back to the last
    /// plane; for example, level 17 with three planes gives planes[2].
    /// </summary>
    public async void setPlane(bool showFx = false)
    {
        int level = gm.buff.getLevel(BuffType.Plane);
        Debug.Log("等级" + level);
        if (showFx)
        {
            // When the last plane is already active, only the level-up sound plays.
            if (plane == planes[planes.Count - 1])
            {
                sm.audio.playSound("levelup", true);
                return;
            }
            int dex = 0;
            if (level <= 5)
            {
                dex = 0;
            }
            else if (level <= 10)
            {
                dex = 1;
            }
            else if (level <= 15)
            {
                dex = 2;
            }
            else if (level <= 20)
            {
                dex = 3;
            }
            else
            {
                dex = 4;
            }

            if (dex < planes.Count)
            {
                plane = planes[dex];
            }
            else
            {
                plane = planes[planes.Count-1];
            }
            // With effects on, the new plane is initialised here but shown only at 1.5 s, when
            // every other plane is hidden. The camera and UI come back at 2.5 s, and the second
            // effect is returned 3 s after it starts.
            plane.init();
            sm.audio.playSound("levelup2", true);
            sm.camera.setCam(plane.cam, true);
            sm.ui.panel<GamePanel>().setRoot(false);
            upgreteFx = true;
            sm.ui.panel<GamePanel>().clickStartFalse();
            GameObject fx1Go = await sm.pool.getItem("PlaneUpgradeFx");
            fx1Go.transform.SetParent(transform);
            fx1Go.transform.position = plane.upPos.transform.position;
            fx1Go.GetComponent<ParticleSystem>().Play();
            sm.delay.AddTimeTask(async () =>
            {
                
                GameObject fx2Go = await sm.pool.getItem("PlaneExFx");
                fx2Go.transform.SetParent(transform);
                fx2Go.transform.position = plane.upPos.transform.position;
                fx2Go.GetComponent<ParticleSystem>().Play();
                foreach (PlaneControl item in planes)
                {
                    item.gameObject.SetActive(false);
                }
                plane.gameObject.SetActive(true);
                sm.ui.panel<GamePanel>().tip(plane.tip);

                sm.pool.putItem(fx1Go);
                sm.delay.AddTimeTask(() =>
                {
                    sm.pool.putItem(fx2Go);
                }, 3);
            }, 1.5f);
            sm.delay.AddTimeTask(() =>
            {
                sm.camera.setCam(plane.cam, false);
                sm.camera.setPlane(plane.lookPos.transform);
                sm.ui.panel<GamePanel>().setRoot(true);
                upgreteFx = false;
                sm.ui.panel<GamePanel>().clickStarttrue();
            }, 2.5f);
        }
        else
        {
            foreach (PlaneControl item in planes)
            {
                item.gameObject.SetActive(false);
            }
            int dex = 0;
            if (level <= 5)
            {
                dex = 0;
            }
            else if (level <= 10)
            {
                dex = 1;
            }
            else if (level <= 15)
            {
                dex = 2;
            }
            else if (level <= 20)
            {
                dex = 3;
            }
            else
            {
                dex = 4;
            }
            if (dex < planes.Count)
            {
                plane = planes[dex];
            }
            else
            {
                plane = planes[planes.Count - 1];
            }
            plane.gameObject.SetActive(true);
            plane.init();
            sm.camera.setPlane(plane.lookPos.transform);
        }
    }
    /// <summary>
    /// True while an upgrade animation from setPlane or resetLineMat runs; each one's delayed task
    /// clears it.
    /// </summary>
    public bool upgreteFx = false;
    /// <summary>
    /// Hides the plane and plays effects at both ropes. At 1.5 s it resets the rope materials and
    /// plays seven tier effects along the rope. At 3 s it restores the UI and camera, and the plane
    /// reappears 0.5 s after that.
    /// </summary>
    public async void resetLineMat()
    {
        sm.ui.panel<GamePanel>().setRoot(false);
        sm.ui.panel<GamePanel>().tip("弹力提升");

        plane.gameObject.SetActive(false);
        sm.camera.setLine(true);
        upgreteFx = true;
        GameObject fx1Go = await sm.pool.getItem("PlaneUpgradeFx");
        fx1Go.transform.SetParent(transform);
        fx1Go.transform.position = line1.transform.position;
        GameObject fx2Go = await sm.pool.getItem("PlaneUpgradeFx");
        fx2Go.transform.SetParent(transform);
        fx2Go.transform.position = line2.transform.position;
        fx1Go.GetComponent<ParticleSystem>().Play();
        fx2Go.GetComponent<ParticleSystem>().Play();
        sm.ui.panel<GamePanel>().clickStartFalse();
        sm.delay.AddTimeTask(async () =>
        {
            sm.pool.putItem(fx1Go);
            sm.pool.putItem(fx2Go);
            line1.resetMat();
            line2.resetMat();

            changeRopeMat();
            Vector3 disLine = linePos2.transform.position - linePos1.transform.position;
            for (int i = 0; i < 7; i++)
            {
                GameObject fx3Go = await sm.pool.getItem("TierFx");
                fx3Go.transform.SetParent(transform);
                // Steps of a sixth of the anchor gap: i = 0 sits on linePos1 and i = 6 on
                // linePos2.
                fx3Go.transform.position = linePos1.transform.position + disLine / 6 * i;
                fx3Go.GetComponent<ParticleSystem>().Play();
                sm.delay.AddTimeTask(() =>
                {
                    sm.pool.putItem(fx3Go);
                }, 1);
            }

        }, 1.5f);
        sm.delay.AddTimeTask(() =>
        {
            sm.delay.AddTimeTask(() =>
            {
                plane.gameObject.SetActive(true);
            },0.5f);
            sm.ui.panel<GamePanel>().setRoot(true);
            sm.camera.setLine(false);
            upgreteFx = false;
            sm.ui.panel<GamePanel>().clickStarttrue();
        }, 3);
    }

    public void setPlanePos(Vector3 hitPos)
    {
        sm.stage.curStageItem.plane.transform.position = hitPos;
        // The launch vector is the sum of the two anchor positions minus the drag point.
        dir = linePos1.transform.position + linePos2.transform.position - hitPos;
        // dir.z is scaled by 100/34 and rounded. The rope sound plays once for each nonzero
        // multiple of 20 per stage, for example 20 when dir.z is 6.8; soundCount remembers the
        // values already played.
        tmpDis = (int)Math.Round(dir.z / 34 * 100);
        if (tmpDis != 0 && tmpDis%20 == 0 && !soundCount.Contains(tmpDis))
        {
            sm.audio.playSound("rope", true);
            soundCount.Add(tmpDis);
        }
        // The yaw comes from atan2(x, z) in degrees, and pitch stays at curEular's -6; for
        // example, dir (1, 0, 1) gives 45°.
        double radian = Math.Atan2(dir.x, dir.z);
        curEular.y = (float)(radian * 180 / Math.PI);
        plane.transform.eulerAngles = curEular;
        line1.init1(linePos1.transform.position, plane.connectPoint.transform.position);
        line2.init1(linePos2.transform.position, plane.connectPoint.transform.position);
    }

    public void push(bool push = true)
    {
        sm.camera.setFar(push);
        if (push)
        {
            plane.setPush(1);
        }
        else
        {
            plane.setPush(0);
        }
    }
    /// <summary>
    /// 0 leaves the ropes alone, 1 draws them to the plane with init1 each frame before launch, and
    /// 2 uses init2 during the first 0.3 s of flight.
    /// </summary>
    int follow = 0;
    int tmpDis = 0;
    private Vector3 curEular = new Vector3(-6, 0, 0);
    private void Update()
    {
        if (follow == 2)
        {
            line1.init2(linePos1.transform.position, plane.connectPoint.transform.position);
            line2.init2(linePos2.transform.position, plane.connectPoint.transform.position);
        }
        if (follow == 1)
        {
            line1.init1(linePos1.transform.position, plane.connectPoint.transform.position);
            line2.init1(linePos2.transform.position, plane.connectPoint.transform.position);
        }
        if (gameState == GameState.Fly)
        {
            checkFail += Time.deltaTime;
            // A stopped plane ends the flight only after more than 2 s in Fly, so a brief stop at
            // launch is not taken as the end.
            if (plane.stop&& checkFail > 2)
            {
                gameState = GameState.Finish;
                return;
            }
           
            dis = endNode.transform.position.z - plane.transform.position.z;

            // Passing endNode clamps dis to 0 and finishes; the distance display and area update
            // below still run this frame.
            if (dis <= 0)
            {
                dis = 0;
                gameState = GameState.Finish;
            }
            sm.ui.panel<GamePanel>().resetDis(dis, maxDis);
            setArea();
        }
    }
    /// <summary>
    /// Both loops run backwards so RemoveAt does not skip items. An area is shown when its z is
    /// within showDis of the plane and hidden when farther. For example, with showDis 50 and the
    /// plane at z 100, an area at z 140 shows and one at z 160 hides; a distance exactly equal to
    /// showDis leaves the area where it is.
    /// </summary>
    void setArea()
    {
        for (int i = unShowAreas.Count-1; i >= 0; i--)
        {
            if (Math.Abs(unShowAreas[i].transform.position.z - plane.transform.position.z) < unShowAreas[i].showDis)
            {
                unShowAreas[i].gameObject.SetActive(true);
                showAreas.Add(unShowAreas[i]);
                unShowAreas.RemoveAt(i);
            }
        }
        for (int i = showAreas.Count - 1; i >= 0; i--)
        {
            if (Math.Abs(showAreas[i].transform.position.z - plane.transform.position.z) > showAreas[i].showDis)
            {
                showAreas[i].gameObject.SetActive(false);
                unShowAreas.Add(showAreas[i]);
                showAreas.RemoveAt(i);
            }
        }
    }
}
