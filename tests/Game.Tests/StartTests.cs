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
}
