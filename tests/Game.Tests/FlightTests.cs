/*
 * Drives whole flights through the booted game as a player would: clicks, a pull on the slingshot,
 * touch drags, and frames run until the stage changes state. Every test starts with BootReturning,
 * which leaves the stage in Wait. Launch then brings it to Fly, Land runs until Finish and a
 * little after, and OpenResult waits for the ResultPanel, so the helpers are called in that order.
 * After each step, rewards, best distances, sounds, panels and the reload back to Wait are read
 * from gm, sm and the scene.
 */
using System;
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>A flight, its result, and reaching the end of the stage.</summary>
public class FlightTests
{
    [Fact]
    public void FlightSteersLandsAndShowsItsResult() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        Launch(stage);
        Player.Run(1);
        // The launch starts the propeller and engine loops, once for the stage.
        Assert.True(stage.isPlayingSound);
        Assert.All(new[] { "luoxuanjiang", "machine" }, n => Assert.True(Source(n).isPlaying && Source(n).loop && Source(n).volume > 0));
        // A drag to the right shows the joystick and turns the plane right.
        Player.Press(540, 800);
        Player.Frame();
        Player.Move(700, 800);
        Player.Run(1);
        Assert.True(Player.Find("Pad").activeSelf);
        Player.Release();
        Player.Frame();
        Assert.False(Player.Find("Pad").activeSelf);
        Assert.True(stage.plane.transform.position.x > 1, "steering did not change the course");
        Land(stage);
        int dis = gm.stage.bestDis;
        // On this first flight bestDis is the flight's own distance, which the flag, the floating
        // text and the result panel all show.
        Assert.InRange(dis, 100, 300);
        Vector3 at = stage.plane.transform.position;
        Assert.True(Player.Find("FlagPole").activeSelf);
        Assert.Equal(at, Player.Find("FlagPole").transform.position);
        Assert.False(Source("luoxuanjiang").isPlaying || Source("machine").isPlaying, "the loops outlived the flight");
        Assert.Equal(dis + "M", Player.Find("FloatingText(Clone)").GetComponentInChildren<TextMeshProUGUI>().text);
        // One coin per 10 of the reward, at most 10.
        Assert.Equal(10, stage.GetComponentsInChildren<GoldParticle>().Length);
        var result = OpenResult();
        Assert.Equal(dis + "M", Label(result, "lbl_dis"));
        Assert.Equal("新的记录！", Label(result, "lbl_title"));
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void RocketSoundAndFlameLastAsLongAsEachPush() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        // One FlyTime upgrade. Its value bounds how long the rocket may keep sounding, with one
        // second of slack.
        gm.buff.upBuff(BuffType.FlyTime);
        // Two flights, so the second push finds the sound stopped by the first one's end.
        for (int flight = 0; flight < 2; flight++)
        {
            Launch(stage);
            var rocket = Source("huojian");
            var flame = SMTool.Find<ParticleSystem>(stage.plane.gameObject, "rocketFx");
            // Each push must restart the sound at an audible volume along with the flame, even in
            // the second flight, after the first flight's end stopped them. When the push runs
            // out, the volume drops to 0 and the flame stops.
            Play.Click("AddSpeed");
            Assert.True(rocket.isPlaying && rocket.volume > 0.2f && flame.isPlaying, "flight " + flight);
            Assert.True(Player.RunUntil(() => !rocket.isPlaying, gm.buff.getValue(BuffType.FlyTime) + 1), "the rocket sound outlived the push");
            Assert.Equal(0f, rocket.volume);
            Assert.False(flame.isPlaying);
            Land(stage);
            OpenResult();
            Play.Click("Exit Button");
            Player.Run(2);
        }
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void ShortPullPutsThePlaneBack() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        Play.Click("btn_ready");
        Player.Run(1.1f);
        // A pull of 40 is too short: the plane goes back to planePos and the stage stays in Ready.
        // A pull of 120 launches it.
        Play.Launch(40);
        Player.Run(0.5f);
        Assert.Equal(GameState.Ready, stage.gameState);
        Assert.Equal(stage.planePos, stage.plane.transform.position);
        Play.Launch(120);
        Assert.Equal(GameState.Fly, stage.gameState);
    });

    [Fact]
    public void EqualDistanceIsNoNewBest() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        Launch(stage);
        Land(stage);
        int best = gm.stage.bestDis;
        Assert.True(Player.Find("NewRecordLabelPoint").activeSelf);
        OpenResult();
        Play.Click("Exit Button");
        // Waiting for Wait lets the reload finish before the second, identical launch.
        Assert.True(Player.RunUntil(() => stage.gameState == GameState.Wait, 3));
        // The same pull flies the same distance again: not a record.
        Launch(stage);
        Land(stage);
        Assert.Equal(best, gm.stage.bestDis);
        Assert.False(Player.Find("NewRecordLabelPoint").activeSelf);
        Assert.Equal("本次记录！", Label(OpenResult(), "lbl_title"));
    });

    [Fact]
    public void TakenRewardScalesWithIncomeAndReloads() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        // Three Income upgrades show as x1.3. The reward is the landing z cut to an int, times the
        // income, rounded: z 187.6 gives 187 × 1.3 = 243.1, so 243 gold, paid on Exit.
        for (int i = 0; i < 3; i++) gm.buff.upBuff(BuffType.Income);
        Launch(stage);
        Land(stage);
        int expected = (int)Math.Round((int)stage.plane.transform.position.z * gm.buff.getValue(BuffType.Income));
        Assert.Equal("x1.3", Label(OpenResult(), "lbl_buff"));
        Play.Click("Exit Button");
        Player.Run(2);
        Assert.Equal(expected, gm.playerData.ItemCount(ItemId.Gold));
        AssertReloaded(stage);
    });

    [Fact]
    public void DoubledRewardOnlyAfterAWatchedAd() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        Launch(stage);
        Land(stage);
        int reward = (int)stage.plane.transform.position.z;
        var result = OpenResult();
        // The next ad fails, so no gold is paid and the panel stays open. The second click
        // succeeds and pays twice the landing z as an int, with no Income upgrade.
        AdBridge.Next = "OnVideoFailed";
        Play.Click("Ad Button");
        Player.Run(1);
        Assert.Equal(0, gm.playerData.ItemCount(ItemId.Gold));
        Assert.True(result.gameObject.activeSelf);
        Play.Click("Ad Button");
        Player.Run(2);
        Assert.Equal(reward * 2, gm.playerData.ItemCount(ItemId.Gold));
        AssertReloaded(stage);
    });

    [Fact]
    public void RestartMidFlightReloadsWithoutResult() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        Launch(stage);
        Player.Run(1);
        // Restarting mid-flight reloads the stage without recording a distance and without
        // creating a ResultPanel.
        Play.Click("btn_restart");
        Player.Run(3);
        AssertReloaded(stage);
        Assert.Equal(0, gm.stage.bestDis);
        Assert.Null(sm.ui.panel<ResultPanel>());
    });

    [Fact]
    public void ReachingTheEndOpensWinPanelThenNextStage() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        // A strong slingshot carries a full pull past the end node (at z 999.5 in the placeholder, off a whole metre).
        for (int i = 0; i < 80; i++) gm.buff.upBuff(BuffType.Speed);
        Player.Run(4);
        Launch(stage);
        Land(stage);
        Assert.True(Player.RunUntil(() => sm.ui.panel<WinPanel>()?.gameObject.activeSelf == true, 2), "no WinPanel");
        Assert.Null(sm.ui.panel<ResultPanel>());
        Play.Click("btn_next");
        // A new StageItem with a plane replaces the old one. Assert.False(stage) relies on Unity's
        // bool conversion returning false for a destroyed object.
        Assert.True(Player.RunUntil(() => sm.stage.curStageItem != stage && sm.stage.curStageItem.plane != null, 5), "next stage not loaded");
        Player.Run(1);
        Assert.False(stage);
        Assert.Equal(1, gm.stage.curStageIndex);
        Assert.Equal(GameState.Wait, sm.stage.curStageItem.gameState);
        Assert.False(sm.ui.panel<WinPanel>().gameObject.activeSelf);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void FifthStageLoadsItsPlane() => Fresh.Run(static () =>
    {
        // curStageIndex counts from 0, so 4 is the fifth stage. It is written before boot so the
        // boot loads that stage.
        PlayerPrefs.SetInt("curStageIndex", 4);
        var stage = BootReturning();
        Assert.True(stage.plane.gameObject.activeInHierarchy);
        Launch(stage);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void NewPlaneWaitsForTheAbChoice() => Fresh.Run(static () =>
    {
        var stage = BootReturning();
        // With the A/B choice not initialised, a reload leaves the plane hidden. Once isInit turns
        // true, exactly one PlaneNode child is added and the plane can fly.
        AbChoiceManager.Instance.isInit = false;
        sm.stage.reLoadStage();
        Player.Run(1);
        Assert.False(stage.plane.gameObject.activeSelf);
        AbChoiceManager.Instance.isInit = true;
        Player.Run(1);
        Assert.Single(stage.transform.Cast<Transform>(), t => t.name.StartsWith("PlaneNode"));
        Assert.True(stage.plane && stage.plane.gameObject.activeInHierarchy);
        Launch(stage);
        Assert.Empty(Player.Errors);
    });

    /// <summary>A player past the guide: the stage waits in Wait.</summary>
    static StageItem BootReturning()
    {
        // Written before Play.Boot, whose returned stage must then already be in Wait.
        PlayerPrefs.SetInt("guideShootCount", 3);
        var stage = Play.Boot();
        Assert.Equal(GameState.Wait, stage.gameState);
        return stage;
    }

    static void Launch(StageItem stage)
    {
        // btn_ready is clicked, then 1.1 s pass before the pull, and the state must be Fly right
        // after Play.Launch.
        Play.Click("btn_ready");
        Player.Run(1.1f);
        Play.Launch();
        Assert.Equal(GameState.Fly, stage.gameState);
    }

    /// <summary>Until the flight ends, then the few frames that place the flag and the coins.</summary>
    static void Land(StageItem stage)
    {
        Assert.True(Player.RunUntil(() => stage.gameState == GameState.Finish, 120), "the plane did not land");
        Player.Run(0.5f);
    }

    static ResultPanel OpenResult()
    {
        Assert.True(Player.RunUntil(() => sm.ui.panel<ResultPanel>()?.gameObject.activeSelf == true, 3), "no ResultPanel");
        return sm.ui.panel<ResultPanel>();
    }

    /// <summary>
    /// First throws if no AudioSource has a clip of that name, so a missing loop fails the test at
    /// that point, and a source with no clip is skipped.
    /// </summary>
    static AudioSource Source(string clip) => Play.Sources().First(a => a.clip?.name == clip);

    static string Label(Component panel, string name) => SMTool.Find<TextMeshProUGUI>(panel.gameObject, name).text;

    /// <summary>
    /// The state a stage returns to after a flight: Wait, the plane at planePos, the flag hidden
    /// and no GoldParticle left.
    /// </summary>
    static void AssertReloaded(StageItem stage)
    {
        Assert.Equal(GameState.Wait, stage.gameState);
        Assert.Equal(stage.planePos, stage.plane.transform.position);
        Assert.False(Player.Find("FlagPole").activeSelf);
        Assert.Empty(stage.GetComponentsInChildren<GoldParticle>());
    }
}
