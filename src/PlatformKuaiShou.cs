/*
 * Platform adapter with its own name, appid and an empty openid; init runs its callback at once,
 * the check methods report static flags, and the rewarded-ad, shortcut, common-use and vibration
 * overrides have empty bodies.
 */
using System;
using UnityEngine;

public class PlatformKuaiShou:BasePlatform
{
        public static string rewardAdId = "YOUR_REWARD_AD_UNIT_ID";
        public static string interstitialAdId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        public override string name => "lt_kuaishou2";

        /// <summary>
        /// This static field hides the base's virtual isSidebarExist property; code that holds a
        /// BasePlatform reads the base property, not this.
        /// </summary>
        public static bool isSidebarExist = false;
        public static bool isFromSidebar = false;

        public static bool isAddDeskTop = false;

        public static bool isAddCommuse = false;
        
        public override string appid => "YOUR_KUAISHOU_APP_ID";
        public override string openid => "";

        public override void init(Action action)
        {
                action();
        }

        public void LoadReward()
        {
        }

        /// <summary>
        /// Empty body: neither callback runs.
        /// </summary>
        public override void RewardAD(int src, Action _videoSuccessCB, Action _videoFailedCB = null)
        {
        }

        public override void ClickAddCommonUse()
        {
        }

        /// <summary>
        /// Returns the static flag, false unless other code sets it.
        /// </summary>
        public override bool ClickCheckCommonUse()
        {
                return isAddCommuse;
        }

        public override void ClickAddShortcut()
        {
        }

        public override bool ClickCheckShortcut()
        {
                return isAddDeskTop;
        }

        private static void CheckSideBarAvailable()
        {
        }

        public override void shakeHeavy()
        {
        }

        public override void shakeLong(int time=50)
        {
        }

        public override void shakeLight()
        {
        }
}
