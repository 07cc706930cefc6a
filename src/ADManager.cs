using System;

/// <summary>
/// Rewarded ads through the active platform. isWatchAd stays set while an ad plays.
/// </summary>
public class ADManager
{
    public void init()
    {
    }

    /// <summary>
    /// With isSkipAD (DebugPanel) ok runs at once and no ad plays. A watched ad counts the
    /// "adcount" event before ok runs; a failed one only calls fail.
    /// </summary>
    public void RewardAD(int src, Action ok, Action fail = null)
    {
        if (FactorManager.Instance.isSkipAD)
        {
            ok?.Invoke();
            return;
        }
        sm.btl.fightManager.isWatchAd = true;
        sm.third.RewardAD(src, () =>
        {
            sm.btl.fightManager.isWatchAd = false;
            AbChoiceManager.Instance.cusEvent("adcount");
            ok?.Invoke();
        }, () =>
        {
            sm.btl.fightManager.isWatchAd = false;
            fail?.Invoke();
        });
    }
}
