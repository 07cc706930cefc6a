using System;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>Boots the game as the host does and drives it by names and screen points.</summary>
public static class Play
{
    /// <summary>Server stand-in up, start scene loaded, frames run until the stage's plane is placed.</summary>
    public static StageItem Boot()
    {
        GameServer.Start();
        Player.Boot("Start");
        Assert.True(Player.RunUntil(() => sm.stage?.curStageItem?.plane != null, 20), "the game did not reach its stage");
        Player.Run(1.5f);
        return sm.stage.curStageItem;
    }

    /// <summary>A full pull: 600 px straight down, then release (ClickSys maps it to the longest rope).</summary>
    public static void Launch(float pullPixels = 600)
    {
        Player.Press(540, 1200);
        Player.Frame();
        Player.Move(540, 1200 - pullPixels);
        Player.Frame();
        Player.Release();
        Player.Frame();
    }

    /// <summary>The AudioSources that AudioManager keeps on gameHolder.</summary>
    public static AudioSource[] Sources() => GameObject.Find("gameHolder").GetComponents<AudioSource>();

    public static void Click(string name)
    {
        Assert.True(Player.Click(name), "no active button " + name);
        Player.Run(0.5f);
    }
}
