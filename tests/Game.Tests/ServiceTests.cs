/*
 * Tests persistence, the game server and remote settings across app starts, with each Fresh.Run
 * acting as one start. Data passes between starts only through files beside the test binary. Carry
 * holds saved PlayerPrefs or a uuid, Saves holds the server's cloud saves, and cfg.json holds the
 * remote settings that WithCfg swaps in and always puts back. Facts that check analytics send
 * Player.Log into a StringWriter and count track lines with Tracked. Each fact deletes the files
 * it wrote.
 */
using System;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    /// <summary>Hands data from one app start to the next (each Fresh.Run is a new start).</summary>
    private static string Carry => Path.Combine(AppContext.BaseDirectory, "carry.txt");

    /// <summary>Runs a fresh start while the server answers json as its remote settings.</summary>
    internal static void WithCfg(string json, Action body)
    {
        // cfg.json must already exist, because its old text is read before the new text is
        // written. The finally block restores it even when the body throws.
        var path = Path.Combine(AppContext.BaseDirectory, "cfg.json");
        var old = File.ReadAllText(path);
        try { File.WriteAllText(path, json); Fresh.Run(body); }
        finally { File.WriteAllText(path, old); }
    }

    /// <summary>Boots as Play.Boot does, but against the server origin already set (no new server).</summary>
    private static void BootOnCurrentServer()
    {
        Player.Boot("Start");
        // Waits up to 20 s for the stage to have a plane, then runs 1.5 s more. This keeps the
        // origin already set, where Play.Boot would start its own server.
        Assert.True(Player.RunUntil(() => sm.stage?.curStageItem?.plane != null, 20), "the game did not reach its stage");
        Player.Run(1.5f);
    }

    /// <summary>
    /// A line counts only if, once trimmed, it equals the whole track line for id, so ids that
    /// share a prefix are not counted together.
    /// </summary>
    private static int Tracked(StringWriter log, string id) => log.ToString().Split('\n').Count(l => l.Trim() == "[ABetterChoice] track " + id);

    [Fact]
    public void SaveKeptLocallyAcrossRestart()
    {
        // The first start adds 150 gold and writes every PlayerPref to Carry. The second start
        // loads them before booting and expects 150 both in the data and on the label.
        Fresh.Run(static () =>
        {
            PlayerPrefs.SetInt("guideShootCount", 3);
            Play.Boot();
            gm.playerData.AddGold(150);
            PlayerPrefs.SaveFile(Carry);
        });
        Fresh.Run(static () =>
        {
            PlayerPrefs.LoadFile(Carry);
            Play.Boot();
            Assert.Equal(150, gm.playerData.ItemCount(ItemId.Gold));
            Assert.Equal("150", sm.ui.panel<GamePanel>().lbl_gold.text);
        });
        File.Delete(Carry);
    }

    [Fact]
    public void StagedSaveIsWrittenOnTheNextFrame() => Fresh.Run(static () =>
    {
        Play.Boot();
        // Passing false stages the write: buffData differs from the empty serialized save until
        // one frame has run.
        gm.buff.saveLocal(new BuffSaveDataAll(), false);
        Assert.NotEqual("{\"buffSaves\":{}}", PlayerPrefs.GetString("buffData"));
        Player.Frame();
        Assert.Equal("{\"buffSaves\":{}}", PlayerPrefs.GetString("buffData"));
    });

    /// <summary>The server's saves file, as the host keeps it between starts.</summary>
    private static string Saves => Path.Combine(AppContext.BaseDirectory, "saves.json");

    [Fact]
    public void CloudSaveReachesNewDeviceAfterServerRestart()
    {
        Fresh.Run(static () =>
        {
            // The server keeps its cloud saves in Saves. Half a second of play lets the gold
            // change reach it before the uuid goes to Carry and the server stops.
            GameServer.Start(Saves);
            Play.Boot();
            gm.playerData.AddGold(250);
            Player.Run(0.5f);
            File.WriteAllText(Carry, AbChoiceManager.Instance.uuid);
            GameServer.Stop();
        });
        // A new device and a new server process: of this player's PlayerPrefs only the uuid.
        Fresh.Run(static () =>
        {
            GameServer.Start(Saves);
            PlayerPrefs.SetString("uuid", File.ReadAllText(Carry));
            // Only the uuid was seeded, so the 250 gold can come only from the server's saved
            // copy.
            Play.Boot();
            Assert.Equal(250, gm.playerData.ItemCount(ItemId.Gold));
            Assert.Equal("250", sm.ui.panel<GamePanel>().lbl_gold.text);
            GameServer.Stop();
        });
        File.Delete(Carry);
        File.Delete(Saves);
    }

    [Fact]
    public void ServerDownStillBootsOnLocalData() => Fresh.Run(static () =>
    {
        var origin = Environment.GetEnvironmentVariable("GAME_SERVER_ORIGIN");
        try
        {
            // The game is pointed at a local port where no game server is expected to answer, and
            // the previous origin is restored in finally.
            Environment.SetEnvironmentVariable("GAME_SERVER_ORIGIN", "http://127.0.0.1:9");
            PlayerPrefs.SetInt("guideShootCount", 3);
            PlayerPrefs.SetInt("curStageIndex", 2);
            BootOnCurrentServer();
            // The local curStageIndex of 2 is honoured: the stage name starts with 2 and the stage
            // waits, with no errors logged.
            Assert.StartsWith("2", sm.stage.curStageItem.name);
            Assert.Equal(GameState.Wait, sm.stage.curStageItem.gameState);
            gm.playerData.AddGold(10); // its upload fails quietly
            Player.Run(0.5f);
            Assert.Equal(10, gm.playerData.ItemCount(ItemId.Gold));
            Assert.Empty(Player.Errors);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_ORIGIN", origin); }
    });

    [Fact]
    public void RemoteSettingsSetStageCountAndGuide() => WithCfg("{\"StageCount\": 2, \"guideShootCount\": 1}", static () =>
    {
        // The local count matches the remote one, so btn_ready leads straight to Ready.
        PlayerPrefs.SetInt("guideShootCount", 1);
        PlayerPrefs.SetInt("curStageIndex", 3);
        Play.Boot();
        Assert.StartsWith("1", sm.stage.curStageItem.name); // 3 % 2, not stage 3 of the default 5
        Play.Click("btn_ready");
        Assert.Equal(GameState.Ready, sm.stage.curStageItem.gameState);
        Assert.Null(sm.ui.panel<GuidePanel>()); // one guided shot is enough now
    });

    [Fact]
    public void BadRemoteValueKeepsDefault() => WithCfg("{\"guideShootCount\": \"1\"}", static () =>
    {
        PlayerPrefs.SetInt("guideShootCount", 1);
        Play.Boot();
        // The remote value arrives as a string rather than a number, so the default of 3 stays.
        // Since the local count of 1 is below it, the guide still opens after btn_ready.
        Assert.Equal(3, FactorManager.Instance.guideShootCount);
        Play.Click("btn_ready");
        Assert.True(sm.ui.panel<GuidePanel>().gameObject.activeSelf);
    });

    [Fact]
    public void RewardedAdPaysOnlyOnSuccess() => Fresh.Run(static () =>
    {
        var log = new StringWriter();
        Player.Log = log;
        Play.Boot();
        // After 1.1 s the plane is launched, and the flight has up to 90 s to bring up the result
        // panel.
        Player.Run(1.1f);
        Play.Launch();
        Assert.True(Player.RunUntil(() => sm.ui.panel<ResultPanel>() != null, 90), "no result");
        Player.Run(1.5f);
        var panel = sm.ui.panel<ResultPanel>();
        int gold = gm.playerData.ItemCount(ItemId.Gold);
        // A failed ad and an errored ad each turn isWatchAd on and back off within 2 s. Each keeps
        // the result panel open, pays nothing and tracks no adcount.
        foreach (var answer in new[] { "OnVideoFailed", "OnVideoError" })
        {
            AdBridge.Next = answer;
            Assert.True(Player.Click("Ad Button"));
            Assert.True(sm.btl.fightManager.isWatchAd);
            Player.Run(2);
            Assert.False(sm.btl.fightManager.isWatchAd);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(gold, gm.playerData.ItemCount(ItemId.Gold));
        }
        Assert.Equal(0, Tracked(log, "adcount"));

        // The label reads x followed by a number. Stripping the leading x gives the reward, and a
        // watched ad pays twice that and closes the panel.
        int reward = int.Parse(Player.Find("lbl_reward").GetComponent<TMPro.TextMeshProUGUI>().text.TrimStart('x'));
        Assert.True(reward > 0);
        Assert.True(Player.Click("Ad Button"));
        Assert.True(sm.btl.fightManager.isWatchAd);
        Player.Run(2);
        Assert.False(sm.btl.fightManager.isWatchAd);
        Assert.Equal(gold + 2 * reward, gm.playerData.ItemCount(ItemId.Gold));
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, Tracked(log, "adcount"));
        // Shown counts every ad request, failed ones included: two failures plus one success make
        // 3.
        Assert.Equal(3, AdBridge.Shown);
    });

    [Fact]
    public void OnceEventSentOnceAcrossStarts()
    {
        // The first start tracks stay_load once and records it in the once_stat prefs array, which
        // travels to the next start through Carry.
        Fresh.Run(static () =>
        {
            var log = new StringWriter();
            Player.Log = log;
            Play.Boot();
            Assert.Equal(1, Tracked(log, "stay_load"));
            PlayerPrefs.SaveFile(Carry);
        });
        Fresh.Run(static () =>
        {
            var log = new StringWriter();
            Player.Log = log;
            PlayerPrefs.LoadFile(Carry);
            Play.Boot();
            Assert.Equal(0, Tracked(log, "stay_load"));
            // The second start finds stay_load already in the array and tracks nothing, and the
            // array still holds it exactly once.
            Assert.Single(PlayerPrefsX.GetStringArray("once_stat"), "stay_load");
        });
        File.Delete(Carry);
    }
}
