/*
 * Debug toggles wired up in init: skipping ads, jumping to the next stage, clearing or restoring
 * the speed wait time and flipping the buff upgrade limit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugPanel : BasePanel
{
	private GameObject btn_skipAd;
	private GameObject btn_skipStage;
	private GameObject btn_close;
	private GameObject btn_speed;
	private GameObject btn_limit;

	public override void init()
	{
		base.init();
		btn_skipAd = SMTool.click(gameObject, "btn_skipAd", () =>
		{
			// This is a toggle, so a second tap turns ads back on.
			FactorManager.Instance.isSkipAD = !FactorManager.Instance.isSkipAD;
		}, ButtonSoundType.Click);
		btn_skipStage = SMTool.click(gameObject, "btn_skipStage", () =>
		{
			// The index goes up at once; the screen goes black and loadNextStage runs 0.75 s
			// later.
			gm.stage.curStageIndex++;
			sm.ui.panel<GamePanel>().setBlack(true);
			sm.delay.AddTimeTask(() =>
			{
				sm.stage.loadNextStage();
			}, 0.75, -1);
		}, ButtonSoundType.Click);
		btn_close = SMTool.click(gameObject, "btn_close", () => { hide(); }, ButtonSoundType.Click);
		// Bound to the child named btn_skipAD; any nonzero waitSpeedTime becomes 0, and 0 becomes
		// 600, then the panel closes.
		btn_speed = SMTool.click(gameObject, "btn_skipAD", () => { if (gm.account.waitSpeedTime != 0) gm.account.waitSpeedTime = 0; else gm.account.waitSpeedTime = 600; hide(); }, ButtonSoundType.Click);
		btn_limit = SMTool.click(gameObject, "btn_limit", () =>
		{
			FactorManager.Instance.buffUpgradeLimit = !FactorManager.Instance.buffUpgradeLimit;
			sm.ui.panel<GamePanel>().refreshBuff();
		}, ButtonSoundType.Click);
	}
}
