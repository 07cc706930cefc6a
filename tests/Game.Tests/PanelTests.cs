/*
 * Drives the settings, debug, club, sidebar and game panels through real taps after a full boot,
 * then checks stored prefs, panel visibility, gold and the labels shown. Most facts set
 * guideShootCount to 3 before booting, so the stage starts in Wait rather than in the guided aim.
 * Panels are looked up by type through sm.ui.panel. Player.Click reports with a bool whether a tap
 * was taken, which several facts use to prove that a button is hidden or ignored.
 */
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

public class PanelTests
{
    /// <summary>Taps the ButtonToggle of a settings row, as the host's "click row/ButtonToggle" does.</summary>
    private static void Toggle(string view) => Play.Click(view + "/ButtonToggle");

    /// <summary>
    /// A row reads as on when the ON child of its toggle is active.
    /// </summary>
    private static bool On(string view) => Player.Find(view).transform.Find("ButtonToggle/ON").gameObject.activeSelf;

    /// <summary>Settings, then the description tapped six times (the hidden debug entry).</summary>
    private static void OpenDebug()
    {
        Play.Click("btn_set");
        // The debug entry takes six taps on the description text inside the settings panel.
        for (int i = 0; i < 6; i++) Play.Click("Description_T");
    }

    [Fact]
    public void SettingsTogglesAreKeptAndMusicMutesTheLoop() => Fresh.Run(static () =>
    {
        // guideShootCount 3 boots into Wait, and soundVolume 0 brings back sound as switched off.
        PlayerPrefs.SetInt("guideShootCount", 3);
        PlayerPrefs.SetInt("soundVolume", 0);
        Play.Boot();
        Play.Click("btn_set");
        // Sound was off in the last session: the toggle shows it and taps play nothing.
        Assert.False(On("ToggleView_Sound"));
        Assert.DoesNotContain(Play.Sources(), a => a.clip?.name == "click");
        Toggle("ToggleView_Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("soundVolume"));
        Assert.True(On("ToggleView_Sound"));

        // Music mutes the looping source; its volume stays the rocket's, silent while none burns.
        var loop = Play.Sources().Single(a => a.clip?.name == "huojian");
        // The loop source is found by its clip name, and Single also proves there is exactly one
        // such source.
        Toggle("ToggleView_Music");
        Assert.Equal(0, PlayerPrefs.GetInt("musicVolume"));
        Assert.True(loop.mute);
        Assert.False(On("ToggleView_Music"));
        Toggle("ToggleView_Music");
        Assert.Equal(1, PlayerPrefs.GetInt("musicVolume"));
        Assert.False(loop.mute);
        Assert.Equal(0f, loop.volume);

        Toggle("ToggleView_Haptic");
        Assert.Equal(0, PlayerPrefs.GetInt("isVibrate"));
        Assert.False(On("ToggleView_Haptic"));
        // With sound back on, closing the panel plays the click clip.
        Play.Click("Exit Button");
        Assert.Contains(Play.Sources(), a => a.clip?.name == "click");
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void SixthTapOnDescriptionOpensDebugPanel() => Fresh.Run(static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        Play.Boot();
        Play.Click("btn_set");
        // Five taps create no debug panel. The sixth opens it, and the settings panel is closed
        // within 0.2 s.
        for (int i = 0; i < 5; i++) Play.Click("Description_T");
        Assert.Null(sm.ui.panel<DebugPanel>());
        Play.Click("Description_T");
        Assert.True(sm.ui.panel<DebugPanel>().gameObject.activeSelf);
        Player.Run(0.2f);
        Assert.False(sm.ui.panel<SettingPanel>().gameObject.activeSelf);
    });

    [Fact]
    public void RemoteSettingsCanShutTheDebugEntry() => ServiceTests.WithCfg("{\"openDebug\": false}", static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        Play.Boot();
        // OpenDebug's six taps plus one more make seven, and still nothing opens while the remote
        // settings say openDebug is false.
        OpenDebug();
        Play.Click("Description_T");
        Assert.Null(sm.ui.panel<DebugPanel>());
    });

    [Fact]
    public void DebugPanelSwitchesLimitAdsSpeedAndStage() => Fresh.Run(static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        Play.Boot();
        OpenDebug();
        // Limit off: an upgrade that gold can't pay is offered by ad at once.
        var speed = sm.ui.panel<GamePanel>().GetComponentsInChildren<UpgradeButton>().First(u => u.type == BuffType.Speed);
        // Speed's upgrade button is found among GamePanel's children by its buff type. With the
        // limit on and no gold it makes no offer, which is why up_Type is none.
        Assert.Equal(UpType.none, speed.up_Type);
        Play.Click("btn_limit");
        Assert.Equal(UpType.ads, speed.up_Type);
        // The ad hint follows the switch to ads.
        Assert.True(Player.Find("Ad Reward Hint").activeInHierarchy);

        // Skip ads: the ad upgrade pays in the same frame and no ad is shown.
        Play.Click("btn_skipAd");
        int level = gm.buff.getLevel(BuffType.FlyTime);
        Assert.True(Player.Click("FlyTime"));
        Assert.Equal(level + 1, gm.buff.getLevel(BuffType.FlyTime));
        Assert.Equal(0, AdBridge.Shown);

        // Speed cooldown 600 -> 0 -> 600; each tap closes the panel, a later tap on the description reopens it.
        Play.Click("btn_skipAD");
        // btn_skipAD, with a capital D, is a different button from btn_skipAd. It toggles the
        // speed cooldown between 0 and 600.
        Assert.Equal(0, gm.account.waitSpeedTime);
        // Each debug tap closes the panel after a short delay, so the panel is reopened from
        // settings before the next switch.
        Player.Run(0.2f);
        Assert.False(sm.ui.panel<DebugPanel>().gameObject.activeSelf);
        Play.Click("btn_set");
        Play.Click("Description_T");
        Play.Click("btn_skipAD");
        Assert.Equal(600, gm.account.waitSpeedTime);

        Play.Click("btn_set");
        Play.Click("Description_T");
        // Skipping the stage sets index 1 and builds a new stage item. The old one compares equal
        // to null, as Unity does for destroyed objects, and the new item's name starts with 1.
        var old = sm.stage.curStageItem;
        Play.Click("btn_skipStage");
        Assert.Equal(1, gm.stage.curStageIndex);
        Assert.True(Player.RunUntil(() => sm.stage.curStageItem != old && sm.stage.curStageItem.plane != null, 10));
        Assert.True(old == null);
        Assert.StartsWith("1", sm.stage.curStageItem.name);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void ClubRewardOnceJoined() => ServiceTests.WithCfg("{\"openCircle\": true}", static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        Play.Boot();
        // Not joined: only the join button, nothing to claim.
        Play.Click("circle");
        Assert.True(Player.Find("AddButton").activeInHierarchy);
        Assert.False(Player.Click("getButton"));
        Play.Click("ExitButton");

        gm.account.circlePro = 1; // what the platform's club button records on joining
        Play.Click("circle");
        Play.Click("getButton");
        // Claiming once joined pays 200 gold, and the game panel label shows it at once.
        Assert.Equal(200, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Equal("200", sm.ui.panel<GamePanel>().lbl_gold.text);
        Player.Run(0.5f);
        // Tapping the club entry again leaves the panel closed and the gold unchanged at 200.
        Play.Click("circle");
        Assert.False(sm.ui.panel<CirclePanel>().gameObject.activeSelf);
        Assert.Equal(200, gm.playerData.ItemCount(ItemId.Gold));
    });

    [Fact]
    public void SidebarRewardOnceThenTip() => Fresh.Run(static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 3);
        Play.Boot();
        // The sidebar is opened from code rather than by a tap, and 0.5 s passes before the first
        // claim.
        sm.ui.openPanel2<SideBarPanel>();
        Player.Run(0.5f);
        Play.Click("btn_reward");
        Assert.Equal(100, gm.playerData.ItemCount(ItemId.Gold));
        // The first claim pays 100 and shows no tip. The second pays nothing and shows the
        // already-claimed tip, whose text is searched for among inactive children too.
        Assert.Null(Player.Find("TipUIItem(Clone)"));
        Play.Click("btn_reward");
        Assert.Equal(100, gm.playerData.ItemCount(ItemId.Gold));
        Assert.Equal("你已经领过了", Player.Find("TipUIItem(Clone)").GetComponentInChildren<TextMeshProUGUI>(true).text);
        Play.Click("btn_close");
        Player.Run(0.2f);
        Assert.False(sm.ui.panel<SideBarPanel>().gameObject.activeSelf);
    });

    [Fact]
    public void DiamondsShowOnGamePanel() => Fresh.Run(static () =>
    {
        Play.Boot();
        // The diamond label updates as soon as diamonds are added, with no frame run in between.
        var label = sm.ui.panel<GamePanel>().lbl_Diamond;
        Assert.Equal("0", label.text);
        gm.playerData.AddItem(ItemId.Diamond, 5);
        Assert.Equal("5", label.text);
    });
}
