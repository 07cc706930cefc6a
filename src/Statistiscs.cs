/// <summary>
/// Custom events, sent through the A/B SDK.
/// </summary>
public class Statistiscs
{
    public static void smCusEvent(string id)
    {
        AbChoiceManager.Instance.cusEvent(id);
    }

    /// <summary>
    /// Sent only the first time on this device; recrodOnceStat keeps the ids in PlayerPrefs.
    /// </summary>
    public static void smCusOnceEvent(string id)
    {
        if (!gm.account.recrodOnceStat(id))
        {
            smCusEvent(id);
        }
    }
}
