/*
 * Keeps stage progress as separate PlayerPrefs ints rather than a saved blob, so init has nothing
 * to load.
 */
using Cinemachine;

public class StageDataManager : BaseDataManager
{
    public int curStageIndex
    {
        get => UnityEngine.PlayerPrefs.GetInt("curStageIndex", 0);
        set => UnityEngine.PlayerPrefs.SetInt("curStageIndex", value);
    }

    // 获取原创性索引。如果当前stage小于50，则返回curStageIndex，但是大于 50 则 50 停止索引
    public int statisIndex
    {
        get
        {
            return curStageIndex < 50 ? curStageIndex : 50;
        }
    }

    public int bestDis
    {
        get => UnityEngine.PlayerPrefs.GetInt("bestDis", 0);
        set => UnityEngine.PlayerPrefs.SetInt("bestDis", value);
    }

    public int guideCount
    {
        get => UnityEngine.PlayerPrefs.GetInt("guideCount", 0);
        set => UnityEngine.PlayerPrefs.SetInt("guideCount", value);
    }


    public override void init()
    {
    }


    public int colStageId()
    {
        // Wraps the stage counter onto the stage list, e.g. index 7 with 5 stages gives stage 2.
        return curStageIndex % FactorManager.Instance.StageCount;
    }

    public void clear()
    {
        // Only the best distance is reset; the stage index and guide count are kept.
        bestDis = 0;
    }
}
