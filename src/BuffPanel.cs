/*
 * Dialog for one upgrade button. setBuff must run before show or adClose so that btn is set. The
 * ad button plays a reward ad using that button's ad_id, then upgrades the buff and closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuffPanel : BasePanel
{
	private TextMeshProUGUI lbl_title;
	private GameObject btn_ad;
	private GameObject btn_close;
	private Animation panelAni;
	private Image icon;

	//当前选择的按钮
	private UpgradeButton btn;

	public override void init()
	{
		base.init();
		btn_close = SMTool.click(gameObject, "Exit Button", close, ButtonSoundType.Click);
		btn_ad = SMTool.click(gameObject, "Ad Button", adClose, ButtonSoundType.Click);
		lbl_title = SMTool.Find<TextMeshProUGUI>(gameObject, "lbl_title");
		icon = SMTool.Find<Image>(gameObject, "icon (2)");
		panelAni = SMTool.Find<Animation>(gameObject, "Content");
	}

	public void setBuff(UpgradeButton btn)
	{
		this.btn = btn;
		// Types other than these four keep whatever title was shown before.
		if (btn.type == BuffType.Speed)
		{
			lbl_title.text = "弹弓";
		}
		else if (btn.type == BuffType.Plane)
		{
			lbl_title.text = "飞机";
		}
		else if (btn.type == BuffType.Income)
		{
			lbl_title.text = "收益";
		}
		else if (btn.type == BuffType.FlyTime)
		{
			lbl_title.text = "火箭";
		}

		icon.sprite = btn.icon.sprite;
		// Resizes the image to the pixel size of the copied sprite.
		icon.SetNativeSize();
	}

	public override void show()
	{
		base.show();
		sm.third.showIntertitalAd();
		PlatformWeixin.showCustomAd(FactorManager.nativeAdId_BN);
		panelAni.Play("OpenPanel");
	}

	public void close()
	{
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_BN);
		// hide's default 0.5 s delay leaves time for ClosePanel to play before the panel is
		// deactivated.
		hide();
		panelAni.Play("ClosePanel");
	}

	public void adClose()
	{
		// The banner is hidden before the ad plays; close hides it again after the upgrade.
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_BN);
		sm.ads.RewardAD((int)btn.ad_id, () =>
		{
			btn.upBuff();
			close();
		}, null);
	}
}
