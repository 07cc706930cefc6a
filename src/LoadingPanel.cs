/*
 * Shows load progress on the top layer as a fill image and a whole-percent label; callers pass
 * progress as a 0 to 1 fraction.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 更新进度的加载面板类
/// </summary>
public class LoadingPanel : BasePanel
{
    TextMeshProUGUI lbl_pro;
    Image front;
    public override Transform layer => sm.ui.layer_top;

    public override void init()
    {
        base.init();
        lbl_pro = SMTool.Find<TextMeshProUGUI>(gameObject, "#Process");
        front = SMTool.Find<Image>(gameObject, "Front");
        front.fillAmount = 0;
        lbl_pro.text = "0%";
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="progress"></param>
    public void SetLoadingProgress(float progress) {
        // Does nothing before init finds the image. The label rounds down, so 0.999 shows 99%.
        if (front) {
            front.fillAmount = progress;
            lbl_pro.text = System.Math.Floor(progress * 100).ToString() + "%";
        }
    }

    /// <summary>
    /// 隐藏加载面板
    /// </summary>
    public void hideLoading() {
        hide(0.5f);
    }
}
