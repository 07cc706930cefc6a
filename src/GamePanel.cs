/*
 * Runs the in-game HUD through the round's states. init finds every widget once, picks one of two
 * upgrade-button layouts and ends in setType(GameState.Wait); setType, resetDis and the refresh
 * methods let callers update the HUD as play goes on, while button handlers write state back to
 * sm.stage.curStageItem. Update runs only after init and while the airdrop panel is closed. It
 * shares pushTime, dropTime and waitTime with the click handlers to count down the speed boost and
 * to loop the airdrop crate across the screen. Boost and airdrop cooldowns are measured against
 * timestamps stored as strings on gm.account.
 */
using Highlighters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AbcSDKSpace;
using LitJson;
using System.Collections.Generic;
using System.Linq;

public class GamePanel : BasePanel {
    GameObject goldNode,setNode, pushNode;
    public Text lbl_gold;
    public TextMeshProUGUI lbl_gold_add,lbl_Diamond;
    GameObject btn_ready;
    public GameObject btn_back;
    GameObject btn_set;
    GameObject upNode;
    /// <summary>
    /// Buttons of the chosen layout, then the FlyTime button, which init appends last; upRocket
    /// depends on that position.
    /// </summary>
    List<UpgradeButton> upgrades;
    Slider proSlider;
    TextMeshProUGUI lbl_dis, lbl_pro;
    Animation blackAni;
    public JoyPad joyPad;

    TextMeshProUGUI lbl_tip;

    GameObject rootNode;

    GameObject btn_restart;

    GameObject btnEnter,btnDesk,btnSide;

    CircleButton circle;

    GameObject airdrop;
    TextMeshProUGUI dropTimeText;
    GameObject canget;
    GameObject addSpeed;
    GameObject adIcon;
    TextMeshProUGUI addSpeedTime;
    GameObject useAddSpeed;
    GameObject waitAddSpeed;
    Image back;

    GameObject airpoint;

    GameObject topright;
    GameObject topleft, bottonleft, bottonright;

    /// <summary>
    /// pushTime is the seconds of boost left (0 when none). dropTime is the seconds left on the
    /// current crate flight (0 starts a new flight, -1 marks a finished one). waitTime is the pause
    /// before the next flight.
    /// </summary>
    float pushTime = 0, pro = 0, dropTime, waitTime;

    public override Transform layer => sm.ui.layer_bottom;

    /// <summary>
    /// Set only at the end of init, so Update does nothing before the widgets are found.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// True while the airdrop panel is open; Update halts every countdown until continueAir clears
    /// it.
    /// </summary>
    public bool isclickAir;

    Tween curTween;
    /// <summary>
    /// The first boost press is free and skips the cooldown; every later press needs the cooldown
    /// to have passed and a rewarded ad.
    /// </summary>
    public bool haveUseFirstSpeed = false;

    public override void init() {
        base.init();
        rootNode = SMTool.Find(gameObject, "rootNode");
        lbl_tip = SMTool.Find<TextMeshProUGUI>(gameObject, "tip");
        lbl_tip.gameObject.SetActive(false);
        joyPad = SMTool.Find<JoyPad>(gameObject, "JoyPad");

        setNode = SMTool.Find(gameObject, "Canvases (Set)");
        btn_set = SMTool.click(setNode, "btn_set", setClick, ButtonSoundType.Click);

        blackAni = SMTool.Find<Animation>(gameObject, "blackMask");

        lbl_gold = SMTool.Find<Text>(gameObject, "lbl_gold");
        lbl_gold_add = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_gold_add");
        lbl_Diamond = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_Diamond");
        goldNode = lbl_gold.transform.parent.gameObject;

        btn_ready = SMTool.click(gameObject, "btn_ready", readyClick, ButtonSoundType.Click);
        btn_back = SMTool.click(gameObject, "btn_back", backClick, ButtonSoundType.Click);

        proSlider = SMTool.Find<Slider>(gameObject, "ProSlider");
        lbl_dis = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_dis");
        lbl_pro = SMTool.Find<TextMeshProUGUI>(proSlider.gameObject, "lbl_pro");
        btn_restart = SMTool.click(gameObject, "btn_restart", restartClick, ButtonSoundType.Click);
        var up2 = SMTool.Find(gameObject, "Canvases (Upgrade Buttons)1");
        var up = SMTool.Find(gameObject, "Canvases (Upgrade Buttons)2");
        // Both layouts start hidden and only the chosen one is shown: gamePanelType 1 picks the
        // node ending in 1, any other value the one ending in 2.
        up.SetActive(false);
        up2.SetActive(false);
        if (FactorManager.Instance.gamePanelType == 1) upNode = up2;
        else upNode = up;
        upNode.SetActive(true);
        upgrades = upNode.GetComponentsInChildren<UpgradeButton>().ToList();
        // FlyTime sits outside the layout node, so it is added by hand after the layout's buttons.
        var flyTime = SMTool.Find<UpgradeButton>(gameObject, "FlyTime");
        pushNode = flyTime.gameObject;
        upgrades.Add(flyTime);

        upgrades.ForEach(obj => obj.init());
        airdrop = SMTool.click(rootNode, "airdrop", clickAir, ButtonSoundType.Click);
        dropTimeText = SMTool.Find<TextMeshProUGUI>(airdrop, "dropTime");
        // showAdIcon decides which of the crate's two ready markers is used; the other is hidden
        // here and never shown again.
        if (sm.btl.showAdIcon) {
            canget = SMTool.Find(airdrop, "cangetAd");
            SMTool.Find(airdrop, "canget").SetActive(false);
        }
        else {
            canget = SMTool.Find(airdrop, "canget");
            SMTool.Find(airdrop, "cangetAd").SetActive(false);
        }

        circle = SMTool.Find<CircleButton>(rootNode, "circle");
        circle.init();
        circle.gameObject.SetActive(FactorManager.Instance.openCircle);

        addSpeed = SMTool.click(rootNode, "AddSpeed", clickUseSpeed, ButtonSoundType.Click);
        addSpeedTime = SMTool.Find<TextMeshProUGUI>(addSpeed, "time");
        adIcon = SMTool.Find(addSpeed, "ad");
        adIcon.SetActive(sm.btl.showAdIcon);
        waitAddSpeed = SMTool.Find(addSpeed, "wait");
        // The AddSpeed button and its use child both call clickUseSpeed.
        useAddSpeed = SMTool.click(addSpeed, "use", clickUseSpeed, ButtonSoundType.Click);
        back = SMTool.Find<Image>(addSpeed, "back");

        airpoint = SMTool.Find(rootNode, "airPoint");
        topleft = SMTool.Find(airpoint, "topleft");
        topright = SMTool.Find(rootNode, "topright");
        bottonleft = SMTool.Find(rootNode, "bottonleft");
        bottonright = SMTool.Find(rootNode, "bottonright");

        // Labels are filled before the first state so the Wait layout shows current values.
        refreshMoney();
        refreshDiamond();
        setType( GameState. Wait);
        isInit = true;

        if (gm.account.getcircleReward == 1) {
            CreateBtn(true);
        }
    }
    /// <summary>
    /// ResultPanel.close calls this before reloading the stage, so the rebuilt HUD's upgrade
    /// buttons no longer offer ads.
    /// </summary>
    public void setUpgradeLimit() {
        foreach (var up in upgrades) {
            up.canWatchAd = false;
            up.refresh();
        }
    }
    public void clickStartFalse() {
        btn_ready.SetActive(false);
    }

    public void clickStarttrue() {
        btn_ready.SetActive(true);
    }

    public void setRoot(bool show) {
        rootNode.SetActive(show);
        // The tip label shows exactly when the root node is hidden, and its text is cleared each
        // time.
        lbl_tip.gameObject.SetActive(!show);
        tip("");
    }

    public void tip(string str) {
        lbl_tip.text = str;
    }

    void setClick() {
        // The click is ignored while the stage item plays its upgrade effect; if there is no stage
        // item the guard passes.
        if (sm.stage.curStageItem && sm.stage.curStageItem.upgreteFx) return;
        sm.ui.openPanel2<SettingPanel>();

        Debug.Log("-----关闭主页广告-----");
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL3);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR3);
    }

    /// <summary>
    /// The last entry is the FlyTime button appended in init.
    /// </summary>
    public void upRocket() {
        upgrades[upgrades.Count - 1].airAddBuff();
    }

    public void setBlack(bool show) {
        Debug.Log(show);
        if (show) {
            blackAni.Play("blackHide");
        }
        else {
            blackAni.Play("blackShow");
        }
    }

    /// <summary>
    /// Each case sets the visibility of every HUD group, so the result does not depend on the
    /// previous state. All four cases zero pushTime, which ends a running boost countdown without
    /// calling push(false). Any other value changes nothing.
    /// </summary>
    public void setType(GameState value) {
        switch (value) {
            case GameState.Wait:
                sm.audio.StopSound("luoxuanjiang", true);
                sm.audio.StopSound("machine", true);
                pushTime = 0;
                goldNode.SetActive(true);
                setNode.SetActive(true);
                btn_ready.SetActive(true);
                btn_back.SetActive(false);
                upNode.SetActive(true);
                circle.gameObject.SetActive(FactorManager.Instance.openCircle);
                airdrop.SetActive(true);
                pushNode.SetActive(true);
                proSlider.gameObject.SetActive(false);
                btn_restart.SetActive(false);
                addSpeed.SetActive(false);
                // Wait and Ready clear the distance text; Fly and Finish keep what resetDis
                // writes.
                lbl_dis.text = "";
                break;
            case GameState.Ready:
                pushTime = 0;
                goldNode.SetActive(false);
                setNode.SetActive(false);
                btn_ready.SetActive(false);
                // While guideShootCount is 0 the back button stays hidden in Ready.
                btn_back.SetActive(gm.playerData.guideShootCount != 0);
                upNode.SetActive(false);
                circle.gameObject.SetActive(false);
                airdrop.SetActive(false);
                pushNode.SetActive(false);
                proSlider.gameObject.SetActive(false);
                btn_restart.SetActive(false);
                addSpeed.SetActive(false);
                lbl_dis.text = "";
                break;
            case GameState.Fly:
                sm.audio.playSound("fly",true);
                pushTime = 0;
                goldNode.SetActive(false);
                setNode.SetActive(false);
                btn_ready.SetActive(false);
                // The boost button appears in flight only above FlyTime level 1: level 1 hides it,
                // level 2 shows it.
                addSpeed.SetActive(gm.buff.getLevel(BuffType.FlyTime) > 1);
                btn_back.SetActive(false);
                upNode.SetActive(false);
                circle.gameObject.SetActive(false);
                airdrop.SetActive(false);
                pushNode.SetActive(false);
                proSlider.gameObject.SetActive(true);
                btn_restart.SetActive(true);
                break;
            case GameState.Finish:
                sm.audio.StopSound("luoxuanjiang", true);
                sm.audio.StopSound("machine", true);
                pushTime = 0;
                goldNode.SetActive(true);
                setNode.SetActive(false);
                btn_ready.SetActive(false);
                btn_back.SetActive(false);
                upNode.SetActive(false);
                circle.gameObject.SetActive(false);
                airdrop.SetActive(false);
                pushNode.SetActive(false);
                proSlider.gameObject.SetActive(true);
                btn_restart.SetActive(false);
                addSpeed.SetActive(false);
                break;
        }
    }

    void readyClick() {
        Debug.Log("---------开始游戏----------");

        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL3);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR3);

        // The banner is shown when showBannerAD is set and either showADTime is off or showAD is
        // on.
        if (FactorManager.showBannerAD) {
            if (FactorManager.showADTime) {
                if (FactorManager.showAD) {
                    PlatformWeixin.showCustomAd(FactorManager.nativeAdId_BN);
                }
            } else {
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_BN);
            }
        }
        // The guard comes after the ad calls, so a blocked click still changes the ads.
        if (sm.stage.curStageItem && sm.stage.curStageItem.upgreteFx) return;
        sm.stage.curStageItem.gameState = GameState.Ready;

    }

    /// <summary>
    /// The first press starts the push and sets pushTime to the FlyTime buff value; presses while
    /// it runs extend it. With a value of 3, a press at 1 s left gives 4 s. Update stops the push
    /// at zero.
    /// </summary>
    void pushClick() {
        if (pushTime <= 0) {
            sm.stage.curStageItem.push(true);
            pushTime = gm.buff.getValue(BuffType.FlyTime);
        }
        else {
            pushTime += gm.buff.getValue(BuffType.FlyTime);
        }
    }

    void clickUseSpeed() {
        if (!haveUseFirstSpeed) {
            haveUseFirstSpeed = true;
            pushClick();
            sm.stage.curStageItem.plane.FXTimesOne();
            return;
        }
        // The stored time is parsed as a long and compared in SMTime.now() units. Before the
        // cooldown ends the press does nothing. The free first use records no timestamp.
        if (SMTime.now() - long.Parse(gm.account.addSpeedLastUseTime) >= gm.account.waitSpeedTime) {
            sm.ads.RewardAD(60001, () => {
                // The timestamp is written inside the reward callback, so the cooldown restarts
                // only when that callback runs.
                gm.account.addSpeedLastUseTime = SMTime.now().ToString();
                pushClick();
                sm.stage.curStageItem.plane.FXTimes();
            });
        }
    }

    /// <summary>
    /// Freezes the crate's animation and tween and sets isclickAir, which also stops Update's
    /// countdowns, then opens AirdropPanel; continueAir undoes all three.
    /// </summary>
    void clickAir() {

        Debug.Log("-----关闭主页广告-----");
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL3);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR3);

        if (sm.stage.curStageItem && sm.stage.curStageItem.upgreteFx) return;
        isclickAir = true;
        airdrop.GetComponent<Animation>()["air"].speed = 0;
        if (curTween != null) curTween.Pause();
        sm.ui.openPanel2<AirdropPanel>();
    }

    /// <summary>
    /// The ad calls run in any state, but the stage stops only in flight. It fades to black and
    /// reloads after 0.75 s.
    /// </summary>
    void restartClick() {

        Debug.Log("---------重新开始");

        if (FactorManager.showADTime) {
            if (FactorManager.showAD) {
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL3);
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR3);
            }
        } else {
            PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL3);
            PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR3);
        }
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_BN);
        if (sm.stage.curStageItem.gameState == GameState.Fly) {
            sm.stage.curStageItem.stop();
            setBlack(true);
            sm.delay.AddTimeTask(() => {
                sm.stage.reLoadStage();
            }, 0.75f);
        }
    }

    /// <summary>
    /// Returns the stage to Wait, hides the guide if that panel exists, and resumes the crate.
    /// </summary>
    void backClick() {
        sm.stage.curStageItem.gameState = GameState.Wait;
        sm.ui.panel<GuidePanel>()?.hide(0);
        airdrop.GetComponent<Animation>()["air"].speed = 1;
        if (curTween != null) curTween.Play();
    }

    /// <summary>
    /// maxDis must be positive. dis is capped at maxDis, and the progress is the covered part:
    /// maxDis 500, dis 200 gives pro 0.6, "300M" and 60.
    /// </summary>
    public void resetDis(float dis, float maxDis) {

        if (dis > maxDis) dis = maxDis;
        pro = (maxDis - dis) / maxDis;
        lbl_dis.text = ((int)(maxDis - dis)).ToString() + "M";
        proSlider.value = pro;
        // Only the progress label passes through numToStrKM; the distance label truncates to an
        // int.
        lbl_pro.text = SMMath.numToStrKM(pro * 100, 0) + "%";
    }

    public void refreshCircle() {
        circle.show();
        CreateBtn(true);
    }

    public void CreateBtn(bool showCircle, System.Action action = null) {
        if (FactorManager.Instance.openCircle) {
            Debug.Log("添加朋友圈");
        }

    }

    public void refreshMoney()
    {
        lbl_gold.text = SMMath.numToStrKM(gm.playerData.ItemCount(ItemId.Gold), 2);
        // Every upgrade button is redrawn after the gold label.
        refreshBuff();
    }

    public void setAddMoney(int n) {
        // Positive amounts get a plus sign; zero and negatives print as formatted. Each call
        // schedules its own clear 1 s later, so an earlier call's timer can blank a newer value.
        if (n > 0)
            lbl_gold_add.text = "+" + SMMath.numToStrKM(n, 2);
        else
            lbl_gold_add.text = SMMath.numToStrKM(n, 2);

        sm.delay.AddTimeTask(() => {
            lbl_gold_add.text = "";
        }, 1);
    }

    public void refreshDiamond()
    {
        lbl_Diamond.text = SMMath.numToStrKM(gm.playerData.ItemCount(ItemId.Diamond), 2);
    }

    public void refreshBuff() {
        foreach (UpgradeButton item in upgrades)
        {
            item.refresh();
        }

    }

    public void continueAir() {
        airdrop.GetComponent<Animation>()["air"].speed = 1;
        if (curTween != null) curTween.Play();
        isclickAir = false;
    }


    /// <summary>
    /// Starts a crate flight at constant speed: the duration is distance × 0.01, so 800 units take
    /// 8 s. dropTime gets the same value so Update can tell when the flight ends.
    /// </summary>
    void airdropTween()
    {
        Vector3 currPos, toPos;
        getTwopos(out currPos, out toPos);
        airdrop.transform.position = currPos;
        var dis = Vector3.Distance(currPos, toPos);
        curTween = airdrop.transform.DOMove(toPos, dis * 0.01f).SetEase(Ease.Linear);
        dropTime = dis * 0.01f;
    }

    /// <summary>
    /// The two heights are drawn independently between topleft and bottonleft. x is taken from
    /// topleft or topright, and randInt(0, 2) == 1 picks left to right, otherwise right to left.
    /// </summary>
    void getTwopos(out Vector3 pos1, out Vector3 pos2) {
        var y1 = SMRand.randFloat(topleft.transform.position.y, bottonleft.transform.position.y);
        var y2 = SMRand.randFloat(topleft.transform.position.y, bottonleft.transform.position.y);
        var x1 = topleft.transform.position.x;
        var x2 = topright.transform.position.x;
        if (SMRand.randInt(0, 2) == 1) {
            pos1 = new Vector3(x1, y1);
            pos2 = new Vector3(x2, y2);
            return;
        }
        pos1 = new Vector3(x2, y1);
        pos2 = new Vector3(x1, y2);
    }

    void Update() {
        if (!isInit) return;
        if (isclickAir) return;
        // At the end of the boost the push stops and the boost button hides.
        if (pushTime > 0) {
            pushTime = pushTime - Time.deltaTime;
            if (pushTime <= 0) {
                sm.stage.curStageItem.push(false);
                addSpeed.SetActive(false);
            }
        }

        // The cooldown ring drains as time passes: with waitSpeedTime 600 and 150 left, fillAmount
        // is 0.25. The cast to float keeps the division from truncating.
        if (haveUseFirstSpeed) {
            if (SMTime.now() - long.Parse(gm.account.addSpeedLastUseTime) >= gm.account.waitSpeedTime) {
                useAddSpeed.SetActive(true);
                waitAddSpeed.SetActive(false);
            } else {
                waitAddSpeed.SetActive(true);
                useAddSpeed.SetActive(false);
                var left = gm.account.waitSpeedTime - SMTime.now() + long.Parse(gm.account.addSpeedLastUseTime);
                addSpeedTime.text = SMTime.getTimeForHMS(left);
                back.fillAmount = (float)left / gm.account.waitSpeedTime;
            }
        } else {
            waitAddSpeed.SetActive(false);
            useAddSpeed.SetActive(false);
            back.fillAmount = 1;
        }

        // Crate cycle: dropTime 0 starts a flight and returns. The flight then counts down while
        // the crate shows either its ready marker or the cooldown text. At the end dropTime
        // becomes -1 and a 5 s wait begins, after which both reset to 0 for the next flight.
        if (waitTime == 0)
        {
            if (dropTime == 0)
            {
                airdrop.GetComponent<Animation>().Play("air");
                airdropTween();
                return;
            }
            //当此时间-上次获得时间>设置的时间
            if (SMTime.now() - long.Parse(gm.account.airdropLastGetTime) >= gm.account.waitDropTime)
            {
                canget.SetActive(true);
                dropTimeText.gameObject.SetActive(false);
            }
            else
            {
                canget.SetActive(false);
                dropTimeText.gameObject.SetActive(true);
                var left = gm.account.waitDropTime - SMTime.now() + long.Parse(gm.account.airdropLastGetTime);
                dropTimeText.text = SMTime.getTimeForHMS(left);
            }
            // The countdown runs after the status update, so the last frame of a flight still
            // refreshes the marker.
            dropTime -= Time.deltaTime;
            if (dropTime <= 0)
            {
                dropTime = -1;
                waitTime= 5;

            }
        }
        else {
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                dropTime = 0;
                waitTime = 0;
            }
        }
    }
}
