/*
 * Plain data holders: a resource type with a count, a resource type with a weight, and an item's
 * reward lists plus its uid and next merge uid.
 */
using System.Collections.Generic;
using com.SelveLia.proto;

public class ResDes
{
    public string resType;
    public int count;

    public ResDes(string type, int count)
    {
        resType = type;
        this.count = count;
    }
}

public class PieceWeights
{
    public string resType;
    public int weights;

    public PieceWeights(string type, int count)
    {
        resType = type;
        weights = count;
    }
}

public class BaseItemData
{
    public List<ResDes> createRewardList = new();
    public List<ResDes> UnlockBonus = new();

    public string uid;
    public string nextMergeItemUid;
}
