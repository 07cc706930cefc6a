/*
 * Drives one buff upgrade button: refresh reads the buff's level, price and cap from gm.buff,
 * compares the price with the player's gold, and picks one of four states, each with its own
 * visible frame. A click acts on the state chosen by the last refresh: it pays gold, goes through
 * a rewarded ad or BuffPanel, or shows a not-enough-gold tip. upBuff then raises the buff, plays
 * feedback and refreshes. The row of fill segments shows the level's place within the current
 * block of five.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// 升级按钮
/// </summary>
public class UpgradeButton : MonoBehaviour
{
    TextMeshProUGUI lbl_level;
    public BuffType type;
    /// <summary>  
    /// 升级条状图  
    /// 二级等级   0-5 小升级条
    /// 一级等级 0,5 进度条
    /// 三级等级 0-5*n 
    /// </summary>  
    List<GameObject> fills = new List<GameObject>();
    GameObject frame_max;
    GameObject frame_ads;
    GameObject frame_none;
    GameObject frame_buy;
    TextMeshProUGUI lbl_price;
    TextMeshProUGUI lbl_price1;
    public UpType up_Type;
    ParticleSystem fx;
    TextMeshProUGUI lbl_value;
    public Image icon;
    public bool canWatchAd;//是否看激励视频
    GameObject adIcon;
    public AdID ad_id;
    /// <summary>
    /// price and level are cached by refresh, and upClick charges the cached price, so the charge
    /// matches what the label last showed.
    /// </summary>
    int price;
    int level;

    public void init()
    {
        icon = SMTool.Find<Image>(gameObject, "icon");
        frame_max = SMTool.Find(gameObject, "Max Field");
        frame_ads = SMTool.Find(gameObject, "Ad Reward Hint");
        frame_none = SMTool.Find(gameObject, "Gray Reward Hint");
        frame_buy = SMTool.Find(gameObject, "coin");
        lbl_price = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_price");
        lbl_price1 = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_price1");
        lbl_value = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_value");
        // FlyTime skips the particle lookup, so fx stays null for it; its only use, in upBuff, has
        // the same type check.
        if (type != BuffType.FlyTime)
        {
            fx = SMTool.Find<ParticleSystem>(gameObject, "OnSpawnParticleSystem");
        }
       
        GameObject obj = SMTool.Find(gameObject, "progress");
        // Each child of progress contributes its first child as one fill segment, in child order.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            fills.Add(obj.transform.GetChild(i).GetChild(0).gameObject);
        }
        
        lbl_level = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_level");
        adIcon = SMTool.Find(frame_ads, "ad");
        // The ad icon is set from sm.btl.showAdIcon only when init runs.
        adIcon.SetActive(sm.btl.showAdIcon);
        SMTool.click(gameObject, upClick);
        refresh();
    }


    /// <summary>
    /// Ignored while the current stage item shows its upgrade effect; otherwise the action follows
    /// up_Type from the last refresh.
    /// </summary>
    public async void upClick()
    {
        if (sm.stage.curStageItem)
        {
            if (sm.stage.curStageItem.upgreteFx)
            {
                return;
            }
        }    
        if (up_Type == UpType.buy)
        {          
            // Setting canWatchAd lets refresh offer the ad state later, once gold runs short, even
            // when buffUpgradeLimit is on.
            canWatchAd = true;
            // The shown price is paid before upBuff raises it.
            gm.playerData.DecGold(price);
            upBuff();
        }
        else if (up_Type == UpType.ads)
        {
            // With openAdPanel on, the choice goes through BuffPanel, which receives this button;
            // otherwise a rewarded ad plays and upBuff runs from its callback.
            if (FactorManager.Instance.openAdPanel)
            {
                await sm.ui.openPanel2<BuffPanel>();
                sm.ui.panel<BuffPanel>().setBuff(this);
            }
            else
            {
                 sm.ads.RewardAD((int) ad_id, () =>
                 {
                     upBuff();
                 });
            }    
        }
        else
        {
            // Reached for UpType.none and UpType.max alike.
            sm.ui.tip("所需金币不够！");
        }
    }
    /// <summary>
    /// Raises the buff without charging gold or checking up_Type.
    /// </summary>
    public void airAddBuff()
    {
        upBuff();
    }
    public void upBuff()
    {
        // Order: sm.third.shakeLight, then the level rise in gm.buff, then the effects, then
        // refresh so that the frames and price reflect the new level.
        sm.third.shakeLight();
        gm.buff.upBuff(type);
        if (type != BuffType.FlyTime)//狂暴不播放
        {
            fx.Play();
        }

        // Plane and FlyTime upgrades also reset the current stage's plane, so these branches need
        // sm.stage.curStageItem to be set.
        if (type == BuffType.Plane)
        {
            sm.stage.curStageItem.plane.resetThrottle();
        }

        if (type == BuffType.FlyTime)
        {
            sm.stage.curStageItem.plane.resetRocket(true);
        }
        refresh();
    }
    public void refresh()
    {

        // Recomputes every label and the state from gm.buff and the player's gold; call it after
        // either one changes.
        level = gm.buff.getLevel(type);
        if (type != BuffType.FlyTime)
        {
            lbl_level.text = "等级." + level.ToString();
        }
        else
        {
            ///狂暴只显示当前时间
            lbl_level.text = level.ToString();
        }
     
        bool flagMax = gm.buff.isMax(type);

        price = gm.buff.getPrice(type);
        lbl_price.text = "<sprite=0>" + SMMath.numToStrKM(price, 1);
        lbl_price1.text = "<sprite=0>" + SMMath.numToStrKM(price, 1);

        if (type == BuffType.Income)
        {
            lbl_value.text = "x" + SMMath.numToStrKM(gm.buff.getValue(type), 1);
        }
        else
        {
            if (FactorManager.Instance.showValue)
            {
                lbl_value.text = SMMath.numToStrKM(gm.buff.getValue(type), 1);
            }
            else
            {
                lbl_value.text = ""; 
            }
            
        }


        // State priority: max first, then buy when gold covers the price (never for FlyTime), then
        // ads, and none otherwise.
        if (flagMax)
        {
            up_Type = UpType.max;
            SMTool.MSetActive(frame_ads, false);
            SMTool.MSetActive(frame_max, true);
            SMTool.MSetActive(frame_buy, false);
            SMTool.MSetActive(frame_none, false);
        }
        else if (price <= gm.playerData.ItemCount(ItemId.Gold)&&type!=BuffType.FlyTime)
        {
            up_Type = UpType.buy;
            SMTool.MSetActive(frame_ads, false);
            SMTool.MSetActive(frame_max, false);
            SMTool.MSetActive(frame_buy, true);
            SMTool.MSetActive(frame_none, false);
        }
        else
        {
            if (canWatchAd || !FactorManager.Instance.buffUpgradeLimit || type==BuffType.FlyTime)//可以直接看广告  由buff控制 是否总是可以
            {
                up_Type = UpType.ads;
                SMTool.MSetActive(frame_ads, true);
                SMTool.MSetActive(frame_max, false);
                SMTool.MSetActive(frame_buy, false);
                SMTool.MSetActive(frame_none, false);
            }
            else//进度条不够
            {
                up_Type = UpType.none;
                SMTool.MSetActive(frame_ads, false);
                SMTool.MSetActive(frame_max, false);
                SMTool.MSetActive(frame_buy, false);
                SMTool.MSetActive(frame_none, true);
            }
         
        }

        // Levels map onto five segments: level 7 lights 2, level 10 lights all 5, and level 0 also
        // lights all 5 because 0 % 5 is 0.
        if (level % 5 == 0)
        {
            setFill(5);
        }
        else
        {
            setFill(level % 5);
        }
    }

    /// <summary>
    /// Activates the first n segments and hides the rest; any n of fills.Count or more lights them
    /// all.
    /// </summary>
    void setFill(int n)
    {
        for (int i = 0; i < fills.Count; i++)
        {
            fills[i].SetActive(i < n);
        }
    }
}
