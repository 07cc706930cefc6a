/*
 * Runs the airdrop reward panel. show opens the gated custom and interstitial ads and sets the
 * gold label. Update switches each frame between a countdown with AddButton and a ready state with
 * the ad-backed get button. Each button closes the ads through closeAD, hides the panel and
 * resumes GamePanel's air phase. Update does nothing until init has set isInit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AirdropPanel : BasePanel
{
	private GameObject KSpage, TTpage, ExitButton, Buttons, AddButton, getButton;
	/// <summary>
	/// 广告小图标
	/// </summary>
	GameObject adIcon;
	GameObject unArrived;
	GameObject arrived;
	Text arrivedTime;

	GameObject reward;
	GameObject planeBox;
	GameObject goldBox;
	TextMeshProUGUI goldCount;

	bool isInit;
	/// <summary>
	/// Does not call base.init, so only the scale is reset here and the RectTransform offsets are
	/// left as they are.
	/// </summary>
	public override void init()
	{
		transform.localScale = Vector3.one;

		Buttons = SMTool.Find(gameObject, "Buttons");
		ExitButton = SMTool.click(Buttons, "ExitButton", clickExit, ButtonSoundType.Click);
		AddButton = SMTool.click(Buttons, "AddButton", clickAdd, ButtonSoundType.Click);
		getButton = SMTool.click(Buttons, "ADGetButton", clickGet, ButtonSoundType.Click);

		adIcon = SMTool.Find(getButton, "ad");
		adIcon.SetActive(sm.btl.showAdIcon);

		unArrived = SMTool.Find(gameObject, "unArrived");
		arrived = SMTool.Find(gameObject, "arrived");
		arrivedTime = SMTool.Find<Text>(unArrived, "time");
		reward = SMTool.Find(gameObject, "reward");
		planeBox = SMTool.Find(reward, "planeBox");
		goldBox = SMTool.Find(reward, "goldBox");
		goldCount = SMTool.Find<TextMeshProUGUI>(goldBox, "count");
		isInit = true;
	}

	public override void show()
	{
		/*显示自定义广告*/
		if (FactorManager.showAirAD)
		{
			Debug.Log("--------空投页展示");

			Debug.Log("-------展示左右竖排三格子，底部横排五个多格子-，插屏-----");
			if (FactorManager.showADTime)
			{
				if (FactorManager.showAD)
				{
					sm.third.showIntertitalAd();
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
					PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
				}
			}
			else
			{
				sm.third.showIntertitalAd();
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_2PBN);
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL2);
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR2);
			}
		}
		base.show();

		// The reward is the best distance times the income buff, rounded, with a floor of 300:
		// bestDis 250 at ×1.5 gives 375, and bestDis 100 at ×1.2 gives 120, so 300 is shown.
		// clickGet repeats this formula, so the two must be changed together.
		var dis = (int)Math.Round(gm.stage.bestDis * gm.buff.getValue(BuffType.Income));
		goldCount.text = (dis >= 300 ? dis : 300).ToString();
	}

	void clickExit()
	{
		closeAD();
		hide(0);
		sm.ui.panel<GamePanel>().continueAir();
		PlatformWeixin.destroyGameClubButton();
	}

	void clickGet()
	{
		closeAD();
		var dis = (int)Math.Round(gm.stage.bestDis * gm.buff.getValue(BuffType.Income));
		// The amount is fixed before the ad plays, and the callback grants that captured value.
		var re = dis >= 300 ? dis : 300;
		sm.ads.RewardAD(1, () =>
		{
			// Only the first claim calls upRocket; setting firstDrop to 1 also stops Update from
			// showing planeBox.
			if (gm.account.firstDrop == 0)
			{
				sm.ui.panel<GamePanel>().upRocket();
				gm.account.firstDrop = 1;
			}
			gm.playerData.AddItem(ItemId.Gold, re);
			sm.ui.panel<GamePanel>().refreshMoney();
			// Restarts the countdown; the time is stored as a string that Update parses back with
			// long.Parse every frame.
			gm.account.airdropLastGetTime = SMTime.now().ToString();
		}, null);
		// Hiding and resuming run right after RewardAD returns, not inside its callback.
		hide(0);
		sm.ui.panel<GamePanel>().continueAir();
	}

	void clickAdd()
	{
		closeAD();
		hide(0);
		sm.ui.panel<GamePanel>().continueAir();
	}

	private void Update()
	{
		if (!isInit)
		{
			return;
		}

		AddButton.SetActive(false);
		getButton.SetActive(false);

		if (SMTime.now() - long.Parse(gm.account.airdropLastGetTime) >= gm.account.waitDropTime)
		{
			getButton.SetActive(true);
			unArrived.SetActive(false);
			arrived.SetActive(true);
		}
		else
		{
			AddButton.SetActive(true);
			unArrived.SetActive(true);
			arrived.SetActive(false);
			// Remaining time is waitDropTime − (now − last): with waitDropTime 600, last 1000 and
			// now 1200 it is 400, in SMTime.now units.
			var time = gm.account.waitDropTime - SMTime.now() + long.Parse(gm.account.airdropLastGetTime);
			arrivedTime.text = SMTime.getTimeForHMS(time);
		}

		planeBox.SetActive(false);
		if (gm.account.firstDrop == 0)
		{
			planeBox.SetActive(true);
		}
	}

	//关闭自定义广告
	void closeAD()
	{
		Debug.Log("---------空投页关闭");
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PL2);
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_PR2);
		PlatformWeixin.hideCustomAd(FactorManager.nativeAdId_2PBN);
	}
}
