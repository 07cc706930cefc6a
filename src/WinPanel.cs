using UnityEngine;

/// <summary>
/// Opened when the plane reaches the end node; its button moves on to the next stage.
/// </summary>
public class WinPanel : BasePanel
{
    GameObject btn_next;

    public override void init()
    {
        base.init();
        btn_next = SMTool.click(gameObject, "btn_next", nextClick, ButtonSoundType.Click);
    }

    /// <summary>
    /// As DebugPanel's skip-stage: the index is raised at once, and the next stage loads after a
    /// 0.75 s black screen.
    /// </summary>
    void nextClick()
    {
        hide(0.5f);
        gm.stage.curStageIndex++;
        sm.ui.panel<GamePanel>().setBlack(true);
        sm.delay.AddTimeTask(() =>
        {
            sm.stage.loadNextStage();
        }, 0.75, -1);
    }
}
