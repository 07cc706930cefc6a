/*
 * Follows a world transform like its base and shows a fill bar with a percent label; setPro takes
 * p from 0 to 1, so 0.456 gives fill 0.456 and the text 46%.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CoinBuildFallow : BaseFallowUI
{
    private Image pro;
    private TextMeshProUGUI lbl_coin;

    public override void init(Transform pos)
    {
        base.init(pos);
        pro = SMTool.Find<Image>(this.gameObject, "pro");
        lbl_coin = SMTool.Find<TextMeshProUGUI>(this.gameObject, "lbl_count");
    }

    public void setPro(float p)
    {
        pro.fillAmount = p;
        lbl_coin.text = (System.Math.Round((p) * 100)) + "%";
    }
}
