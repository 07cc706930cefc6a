/*
 * Drives a button that opens CirclePanel: init wires the click and shows a marker while
 * gm.account.circlePro is 0, and createCircleButton, when the factor flag is on, places a platform
 * game-club button over this object after a half-second delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleButton : MonoBehaviour
{
   
    GameObject present;
    
    public void init()
    {
        SMTool.click(this.gameObject, ClickCircle);

        present = SMTool.Find(gameObject,"present");
        show();
    }
    public void show()
    {
        present.SetActive(false);
        if (gm.account.circlePro == 0)//未解锁奖励
        {
            present.SetActive(true);
            return;
        }
    }
    void ClickCircle()
    {
        Debug.Log("-----关闭主页广告-----");
        // Clicks are ignored while the current stage item has upgreteFx set.
        if (sm.stage.curStageItem)
        {
            if (sm.stage.curStageItem.upgreteFx)
            {
                return;
            }
        }
        // The panel opens only while circlePro or getcircleReward is still 0.
        if (gm.account.circlePro == 0 || gm.account.getcircleReward==0)
        {
            sm.ui.openPanel2<CirclePanel>();
        }
        
        
    }

    public void createCircleButton()
    {
        if (FactorManager.Instance.openCircle)
        {
            sm.delay.AddTimeTask(() =>
            {
                // The game-club button is anchored to this object under the top UI layer, and the
                // passed callback calls destroyGameClubButton.
                PlatformWeixin.createGameClubButton(sm.ui.layer_top.gameObject, gameObject, () =>
                {
                    PlatformWeixin.destroyGameClubButton();
                });
            }, 0.5f);
        }     
    }
}
