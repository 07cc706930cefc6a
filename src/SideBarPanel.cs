/*
 * A side-bar reward popup whose two reward buttons share one handler and pay 100 gold once per
 * account.
 */
using UnityEngine;

public class SideBarPanel : BasePanel
{
    GameObject KSpage, TTpage;
    GameObject btn_close, btn_reward, btn_goSide, btn_reward_ks, btn_goSide_ks;

    public override void init()
    {
        base.init();
        btn_close = SMTool.click(gameObject, "btn_close", closeClick, ButtonSoundType.Click);
        btn_reward = SMTool.click(gameObject, "btn_reward", rewardClick, ButtonSoundType.Click);
        btn_goSide = SMTool.click(gameObject, "btn_goSide", goSideClick, ButtonSoundType.Click);
        btn_reward_ks = SMTool.click(gameObject, "btn_reward_ks", rewardClick, ButtonSoundType.Click);
        btn_goSide_ks = SMTool.click(gameObject, "btn_goSide_ks", goSideClick, ButtonSoundType.Click);
    }
    public override void show()
    {
        base.show();
    }

    void goSideClick() {
    }
    /// <summary>
    /// fetchedSideReward is set before the gold is added; from then on, presses only show a tip and
    /// return.
    /// </summary>
    void rewardClick() {
        if (gm.account.fetchedSideReward == 1)
        {
            sm.ui.tip("你已经领过了");
            return;
        } 
        gm.account.fetchedSideReward = 1;
        gm.playerData.AddGold(100);
    }
    void closeClick() { hide(0.5f); }
}
