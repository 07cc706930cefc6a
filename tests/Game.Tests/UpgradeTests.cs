/*
 * Exercises the upgrade buttons, the in-flight speed boost and the airdrop after a
 * returning-player boot. Purchases are checked through buff levels and values, gold and
 * AdBridge.Shown, which counts ad requests, while AdBridge.Next decides how the next ad answers.
 * Cooldowns are skipped by rewriting a last-use time in PlayerPrefs to now minus the wait, which
 * the game reads back on its next check.
 */
using System;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Upgrades, the speed boost in flight and the airdrop.</summary>
public class UpgradeTests
{
    [Fact]
    public void BuyWithGoldThenByAdWhenShort() => Fresh.Run(static () =>
    {
        BootReturning();
        gm.playerData.AddGold(200);
        Play.Click("Speed");
        Assert.Equal(2, gm.buff.getLevel(BuffType.Speed));
        // The shown price of 98 is paid, not the next level's.
        Assert.Equal(102, gm.playerData.ItemCount(ItemId.Gold));
        int gold = gm.playerData.ItemCount(ItemId.Gold);
        // Speed at level 2 is worth 15.3, compared to three decimals.
        Assert.Equal(15.3f, gm.buff.getValue(BuffType.Speed), 3);
        Assert.Equal(0, AdBridge.Shown);
        // The gold left is short of the new price 118; after a purchase the ad pays instead.
        Play.Click("Speed");
        // The ad pays instead of gold: Speed reaches level 3 and gold stays at 102.
        Assert.Equal(1, AdBridge.Shown);
        Assert.Equal(3, gm.buff.getLevel(BuffType.Speed));
        Assert.Equal(gold, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void WithoutGoldTheUpgradeLimitDecidesTheAd() => Fresh.Run(static () =>
    {
        BootReturning();
        // With the limit on and no gold, tapping Plane neither upgrades it nor shows an ad; only
        // the short-of-gold tip appears.
        Play.Click("Plane");
        Assert.Equal(1, gm.buff.getLevel(BuffType.Plane));
        Assert.Equal(0, AdBridge.Shown);
        Assert.Equal("所需金币不够！", Player.Find("TipUIItem(Clone)").GetComponentInChildren<TextMeshProUGUI>().text);
        // refreshBuff is called after turning the limit off so the buttons pick up the change.
        FactorManager.Instance.buffUpgradeLimit = false;
        sm.ui.panel<GamePanel>().refreshBuff();
        // A failed ad pays nothing; a watched one upgrades.
        AdBridge.Next = "OnVideoFailed";
        Play.Click("Plane");
        Assert.Equal(1, gm.buff.getLevel(BuffType.Plane));
        // Shown reaches 2, counting the failed ad, and the level rises only once.
        Play.Click("Plane");
        Assert.Equal(2, AdBridge.Shown);
        Assert.Equal(2, gm.buff.getLevel(BuffType.Plane));
    });

    [Fact]
    public void AdPanelRouteUpgradesAfterItsAd() => Fresh.Run(static () =>
    {
        BootReturning();
        // With openAdPanel on, an ad upgrade first opens BuffPanel titled with the buff's name,
        // and the ad plays only after its Ad Button is tapped.
        FactorManager.Instance.openAdPanel = true;
        FactorManager.Instance.buffUpgradeLimit = false;
        sm.ui.panel<GamePanel>().refreshBuff();
        Play.Click("Income");
        var panel = sm.ui.panel<BuffPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("收益", SMTool.Find<TextMeshProUGUI>(panel.gameObject, "lbl_title").text);
        Assert.Equal(0, AdBridge.Shown);
        Play.Click("Ad Button");
        // After a second of play the ad has been shown once, Income is at 2 and the panel has
        // closed.
        Player.Run(1);
        Assert.Equal(1, AdBridge.Shown);
        Assert.Equal(2, gm.buff.getLevel(BuffType.Income));
        Assert.False(panel.gameObject.activeSelf);
    });

    [Fact]
    public void LevelSixSwapsThePlaneAndTheRopeTier() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        // Four upBuff calls take Plane and Speed from 1 to 5, so each next purchase reaches level
        // 6, and the 10000 gold pays for both.
        for (int i = 0; i < 4; i++) { gm.buff.upBuff(BuffType.Plane); gm.buff.upBuff(BuffType.Speed); }
        gm.playerData.AddGold(10000);
        Assert.Equal("Plane1", stage.plane.name);
        var rope = Player.Find("Rope1").GetComponent<MeshRenderer>();
        // Rope1 starts on lineMats[0].
        Assert.Equal(sm.mat.lineMats[0], rope.sharedMaterial);
        Play.Click("Plane");
        // Three seconds cover the plane swap: Plane2 is shown and Plane1 is hidden.
        Player.Run(3);
        Assert.Equal("Plane2", stage.plane.name);
        Assert.True(stage.plane.gameObject.activeSelf);
        Assert.False(Player.Find("Plane1").activeSelf);
        Play.Click("Speed");
        Player.Run(4);
        // After the Speed purchase and 4 s, Rope1 and line1 both use lineMats[1], the plane is
        // still shown and upgreteFx is false again.
        Assert.Equal(sm.mat.lineMats[1], rope.sharedMaterial);
        Assert.Equal(sm.mat.lineMats[1], Player.Find("line1").GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(stage.plane.gameObject.activeSelf);
        Assert.False(stage.upgreteFx);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void SpeedBoostFirstFreeThenAdAfterCooldown() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        gm.buff.upBuff(BuffType.FlyTime);
        Play.Click("btn_ready");
        Player.Run(1.1f);
        Play.Launch();
        // rocketFx under the plane is the flame whose play count and scale reveal each boost.
        var flame = SMTool.Find(stage.plane.gameObject, "rocketFx");
        Play.Click("AddSpeed");
        // The first boost is free: no ad, and the flame plays once at normal scale.
        Assert.Equal(0, AdBridge.Shown);
        Assert.Equal(1, flame.GetComponent<ParticleSystem>().playCount);
        Assert.Equal(Vector3.one, flame.transform.localScale);
        // The cooldown starts out passed: the second boost is paid by an ad and starts it.
        Play.Click("AddSpeed");
        Assert.Equal(1, AdBridge.Shown);
        Assert.Equal(1.5f, flame.transform.localScale.x);
        // addSpeedLastUseTime holds now in seconds, read within 5 s.
        Assert.True(SMTime.now() - long.Parse(gm.account.addSpeedLastUseTime) < 5);
        Assert.True(Player.Find("wait").activeSelf);
        // While the wait marker shows, a tap does nothing and the ad count stays at 1.
        Play.Click("AddSpeed");
        Assert.Equal(1, AdBridge.Shown);
        // Backdating the last use by waitSpeedTime makes the cooldown pass at once, so the next
        // tap pays by ad again.
        PlayerPrefs.SetString("addSpeedLastUseTime", (SMTime.now() - gm.account.waitSpeedTime).ToString());
        Play.Click("AddSpeed");
        Assert.Equal(2, AdBridge.Shown);
        // Three boosts in all mean three flame plays.
        Assert.Equal(3, flame.GetComponent<ParticleSystem>().playCount);
        // The flight has up to 120 s to finish.
        Assert.True(Player.RunUntil(() => stage.gameState == GameState.Finish, 120));
        // Three boosts carry the plane well past an unboosted flight (some 150 m).
        Assert.True(stage.plane.transform.position.z > 250, "boosted flight ended at " + stage.plane.transform.position.z);
    });

    [Fact]
    public void AirdropCountsDownThenPaysByAd() => Fresh.Run(static () =>
    {
        BootReturning();
        // Before the drop is due, the can-get marker is hidden, the countdown shows, and the panel
        // offers AddButton rather than ADGetButton.
        Player.Run(1);
        Assert.False(CanGet().activeSelf);
        Assert.True(Player.Find("dropTime").activeSelf);
        Play.Click("airdrop");
        Assert.True(Player.Find("AddButton").activeSelf);
        Assert.False(Player.Find("ADGetButton").activeSelf);
        Play.Click("AddButton");
        Due();
        Assert.True(CanGet().activeSelf);
        // The first drop pays the floor of 300 and upgrades the rocket.
        Play.Click("airdrop");
        Assert.True(Player.Find("planeBox").activeSelf);
        Play.Click("ADGetButton");
        Player.Run(1);
        // Gold going from 0 to 300 and FlyTime from 1 to 2 show both parts of the first drop.
        Assert.Equal(300, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Equal(2, gm.buff.getLevel(BuffType.FlyTime));
        Assert.False(CanGet().activeSelf);
        // A later drop pays the best distance times income, with no rocket upgrade.
        gm.stage.bestDis = 450;
        Due();
        Play.Click("airdrop");
        Assert.False(Player.Find("planeBox").activeSelf);
        // The offer shows 450, equal to the best distance, so income multiplies by 1 here: 300 +
        // 450 = 750 after the ad.
        Assert.Equal("450", Player.Find("count").GetComponent<TextMeshProUGUI>().text);
        Play.Click("ADGetButton");
        Player.Run(1);
        Assert.Equal(750, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Equal(2, gm.buff.getLevel(BuffType.FlyTime));
        // Two drops took two ads.
        Assert.Equal(2, AdBridge.Shown);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void AirdropCrossesBothWays() => Fresh.Run(static () =>
    {
        // A fixed seed makes every run follow the same crossings.
        UnityEngine.Random.InitState(7);
        BootReturning();
        var airdrop = Player.Find("airdrop").transform;
        int right = 0, left = 0;
        float last = airdrop.position.x;
        // About ten crossings; the jump to a crossing's start is not a move.
        for (int i = 0; i < 60 * 200; i++)
        {
            Player.Frame();
            float step = airdrop.position.x - last;
            last = airdrop.position.x;
            if (Math.Abs(step) > 100) continue;
            if (step > 0) right++;
            if (step < 0) left++;
        }
        // Counting frames that move each way proves that crossings go both left and right.
        Assert.True(right > 0 && left > 0, $"right {right}, left {left}");
    });

    /// <summary>
    /// Returns the stage so facts can follow its plane and state.
    /// </summary>
    static StageItem BootReturning()
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        var stage = Play.Boot();
        Assert.Equal(GameState.Wait, stage.gameState);
        return stage;
    }

    /// <summary>The airdrop's "can get" marker: the one with the ad icon when ad icons show.</summary>
    static GameObject CanGet() => Player.Find(sm.btl.showAdIcon ? "cangetAd" : "canget");

    /// <summary>The airdrop's wait has passed.</summary>
    static void Due()
    {
        // Backdates the last airdrop by waitDropTime so it is due now, then runs half a second for
        // the game to show it.
        PlayerPrefs.SetString("airdropLastGetTime", (SMTime.now() - gm.account.waitDropTime).ToString());
        Player.Run(0.5f);
    }
}
