/*
 * A new player's first boot must bring the stage up Ready, with its plane shown and the guide
 * open. When the plane experiment gives no answer, the boot keeps the five listed planes.
 */
using AbcSDKSpace;
using Stubs;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerBootsToStageAndGuidedAim() => Fresh.Run(static () =>
    {
        var stage = Play.Boot();
        Assert.NotNull(sm.ui.panel<GamePanel>());
        Assert.True(stage.plane.gameObject.activeInHierarchy);
        Assert.Equal(GameState.Ready, stage.gameState);
        Assert.True(sm.ui.panel<GuidePanel>().gameObject.activeSelf);
        Assert.Empty(Player.Errors);
    });

    [Fact]
    public void NoPlaneExperimentKeepsTheListedPlanes() => Fresh.Run(static () =>
    {
        ABetterChoiceAPI.Missing.Add("plane");
        var stage = Play.Boot();
        Assert.Equal(5, FactorManager.Instance.planeList.Count);
        Assert.True(stage.plane.gameObject.activeInHierarchy);
        Assert.Empty(Player.Errors);
    });
}
