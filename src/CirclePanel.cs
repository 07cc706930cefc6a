/*
 * Game-club panel. While circlePro is 0 it shows AddButton and places a platform club button over
 * it; tapping that closes the panel and sets circlePro to 1. After that it shows getButton, which
 * grants 200 gold and sets getcircleReward. Ads use the same showCircleAD, showADTime and showAD
 * gating as the airdrop panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//游戏圈页签
public class CirclePanel : BasePanel
{
	private GameObject KSpage, TTpage, ExitButton, Buttons, AddButton, getButton;
	public override void init()
	{
		transform.localScale = Vector3.one;
		Buttons = SMTool.Find(gameObject, "Buttons");
		ExitButton = SMTool.click(Buttons, "ExitButton", clickExit, ButtonSoundType.Click);
		AddButton = SMTool.click(Buttons, "AddButton", clickAdd, ButtonSoundType.Click);
		getButton = SMTool.click(Buttons, "getButton", clickGet, ButtonSoundType.Click);
	}

	public override void show()
	{
		Debug.Log("------游戏圈----");
		/*显示自定义广告*/
		if (FactorManager.showCircleAD)
		{
			if (FactorManager.showADTime)
			{
				if (FactorManager.showAD)
				{
					sm.third.showIntertitalAd();
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
				}
			}
			else
			{
				sm.third.showIntertitalAd();
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
			}

		}
		base.show();
		// Both buttons are cleared first, then circlePro decides which one is visible.
		AddButton.SetActive(false);
		getButton.SetActive(false);
		if (gm.account.circlePro == 0)
		{
			AddButton.SetActive(true);
		}
		else
		{
			getButton.SetActive(true);
		}
		createCircleButton();
	}

	public void createCircleButton()
	{
		// Delayed 0.5 s so the platform club button is placed over AddButton after the panel is
		// laid out; a panel closed by then gets none.
		sm.delay.AddTimeTask(() =>
		{
			// circlePro is checked again because it may have changed during the delay.
			if (gm.account.circlePro == 0 && !isClose)
			{
				PlatformWeixin.createGameClubButton(sm.ui.layer_top.gameObject, AddButton, () =>
				{
					closeAD();
					hide(0f);
					// Set after hide, so the next show switches to getButton.
					gm.account.circlePro = 1;
					PlatformWeixin.destroyGameClubButton();
				});
			}
		}, 0.5, -1);
	}

	void clickExit()
	{
		closeAD();
		hide(0);
		// Removes the club button in case createCircleButton placed one.
		PlatformWeixin.destroyGameClubButton();
	}

	void clickGet()
	{
		closeAD();
		gm.account.getcircleReward = 1;
		// A fixed 200 gold, unlike the airdrop's distance-based amount; both GamePanel refreshes
		// run so the money and the circle entry update.
		gm.playerData.AddItem(ItemId.Gold, 200);
		sm.ui.panel<GamePanel>().refreshMoney();
		sm.ui.panel<GamePanel>().refreshCircle();
		hide(0);
	}

	void clickAdd()
	{

	}

	//关闭自定义广告
	void closeAD()
	{
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL2);
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR2);
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_2PBN);
	}

}
