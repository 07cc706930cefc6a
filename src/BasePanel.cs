/*
 * Base for UI panels: init stretches the panel to its parent, show activates it and brings it to
 * the front, and hide shows the home-side custom ads, then deactivates the panel after a delay
 * unless show clears isClose first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasePanel : MonoBehaviour
{
	private Vector3 showPos = new Vector3(0, 0, 0);
	private Vector3 hidePos = new Vector3(9999f, 0, 0);
	public bool isClose = true;

	public virtual Transform layer { get { return sm.ui.layer_panel; } }

	public virtual void init()
	{
		// Zero offsets make the RectTransform fill its anchors.
		gameObject.transform.localScale = Vector3.one;
		RectTransform res = gameObject.GetComponent<RectTransform>();
		res.offsetMax = Vector3.zero;
		res.offsetMin = Vector3.zero;
	}

	public virtual void show()
	{
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}
		// As the last sibling it draws above the other panels in the same layer.
		gameObject.transform.SetAsLastSibling();
		// Clearing isClose makes a deactivation still pending from hide do nothing.
		isClose = false;
		SMTool.MSetActive(gameObject, true);
	}

	public virtual void hide(float waitTime = 0.5f)
	{
		Debug.Log("---------页面关闭----展示主页广告");
		// Uses the same gating as the panels' show: with showADTime set the ads also need showAD.
		if (FactorManager.showADTime)
		{
			if (FactorManager.showAD)
			{
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL3);
				PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR3);
			}
		}
		else
		{
			PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL3);
			PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR3);
		}

		isClose = true;
		// The delay lets a close animation play before deactivation; hide(0) deactivates on the
		// next task tick. A show within the delay keeps the panel active.
		sm.delay.AddTimeTask(() => { if (isClose) gameObject.SetActive(false); }, waitTime, -1);
	}

	public virtual void setMessage(string args) { }

	public virtual void refresh() { }

	public virtual void frame() { }
}
