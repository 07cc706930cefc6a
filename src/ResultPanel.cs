/*
 * Shows the end-of-flight result on the top layer. setRewad fills the labels and stores the gold
 * to pay, and show plays ads and the open animation. close or adClose then collects the stage
 * item, pays the stored gold once or doubled, fades to black and reloads the stage. setRewad must
 * run before either close path, since both pay the reward field it sets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AbcSDKSpace;

public class ResultPanel : BasePanel {

    TextMeshProUGUI lbl_reward, lbl_dis, lbl_title;
    GameObject btn_ad, btn_close;
    Animation panelAni;
    TextMeshProUGUI lbl_buff;
    ParticleSystem coinFx;
    GameObject adIcon;

    int reward;

    public override Transform layer => sm.ui.layer_top;

    public override void init() {


        base.init();
        btn_close = SMTool.click(gameObject, "Exit Button",  close , ButtonSoundType.Click);
        btn_ad = SMTool.click(gameObject, "Ad Button", adClose , ButtonSoundType.Click);
        lbl_reward = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_reward");
        lbl_dis = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_dis");
        lbl_title = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_title");
        lbl_buff = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_buff");
        panelAni = SMTool.Find<Animation>(gameObject, "Content");
        coinFx = SMTool.Find<ParticleSystem>(gameObject, "CoinsParticles");
        adIcon = SMTool.Find(gameObject, "ad");
        adIcon.SetActive(sm.btl.showAdIcon);
    }

    /// <summary>
    /// Negative inputs are clamped to 0. re is shown first, and 1.1 s later the label switches to x
    /// plus extreward with coin effects; only extreward is kept and paid out, e.g. re 120 and
    /// extreward 240 show 120, then x240.
    /// </summary>
    public void setRewad(int re, int extreward, int dis, bool newRecord = false) {
        if (extreward < 0) extreward = 0;
        if (re < 0) re = 0;
        reward = extreward;
        lbl_reward.text = SMMath.numToStrKM(re, 2);
        lbl_buff.text = "x" + SMMath.numToStrKM(gm.buff.getValue(BuffType.Income), 1);
        if (dis < 0) dis = 0;
        lbl_dis.text = dis.ToString() + "M";
        // newRecord chooses between the two title strings.
        if (newRecord) lbl_title.text = "新的记录！";
        else lbl_title.text = "本次记录！";
        sm.delay.AddTimeTask(() => {
            sm.audio.playSound("addGold",true);
            coinFx.Play();
            lbl_reward.text = "x"+SMMath.numToStrKM(reward, 2);
        }, 1.1f);
    }

    public override void show()
    {
        Debug.Log("----失败页展示---");
        if (FactorManager.showWinAD)
        {
            if (FactorManager.showADTime)
            {
                if (FactorManager.showAD)
                {
                    sm.third.showIntertitalAd();
                    PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
                    PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
                    PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
                }
            }
            else
            {
                sm.third.showIntertitalAd();
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
                PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
            }
        }

        

        base.show();
        // The event id is string concatenation, so statisIndex 2 gives "43002".
        Statistiscs.smCusEvent("4300" + gm.stage.statisIndex);


        panelAni.Play("OpenResultPanel");


    }

    /// <summary>
    /// Hides the ads, collects the stage item and starts a 0.5 s hide. After 0.5 s it pays the
    /// reward once, turns off upgrade ads and fades to black. The reload follows 0.75 s later, 1.25
    /// s after the click.
    /// </summary>
    public  void close() {

        Debug.Log("----关闭失败1---");

        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL2);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR2);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_2PBN);

        sm.stage.curStageItem.collect();
        hide(0.5f);
        sm.delay.AddTimeTask(() =>
        {
            gm.playerData.AddGold(reward);
            sm.ui.panel<GamePanel>().setUpgradeLimit();
            sm.ui.panel<GamePanel>().setBlack(true);
            sm.delay.AddTimeTask(() =>
            {
                sm.stage.reLoadStage();
            }, 0.75f);
            panelAni.Play("ClosePanel");
        }, 0.5f);
        
    }
    /// <summary>
    /// The ads are hidden at once, but the double payout and reload run only in the rewarded-ad
    /// callback; unlike close, this path does not call setUpgradeLimit.
    /// </summary>
    public void adClose() {
        Debug.Log("----关闭失败页面2---");

        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL2);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR2);
        PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_2PBN);

        sm.ads.RewardAD(60005, () =>
        {
            sm.stage.curStageItem.collect();
            hide(0.5f);
            sm.delay.AddTimeTask(() =>
            {
                gm.playerData.AddGold(reward * 2);
                sm.ui.panel<GamePanel>().setBlack(true);
                sm.delay.AddTimeTask(() =>
                {
                    sm.stage.reLoadStage();
                }, 0.75f);
                panelAni.Play("ClosePanel");
            }, 0.5f);
        });
    }
}
