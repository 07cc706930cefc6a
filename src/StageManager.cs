using UnityEngine;

/// <summary>
/// Loads the stage prefab that the stage index names and keeps its StageItem.
/// </summary>
public class StageManager : MonoBehaviour
{
    public StageItem curStageItem;
    /// <summary>
    /// true until the first stage is reloaded or replaced; StageItem lifts the black mask only
    /// after that.
    /// </summary>
    public bool isFirst;

    public void init()
    {
        isFirst = true;
    }

    /// <summary>
    /// StageItem runs its own Update, so there is nothing to step here.
    /// </summary>
    public void Update2(float dt)
    {
    }

    /// <summary>
    /// ResManager calls initStage once the prefab has loaded.
    /// </summary>
    public void loadStage()
    {
        sm.res.createStage(FactorManager.Instance.stageList[gm.stage.colStageId()]);
    }

    public void initStage(GameObject go)
    {
        curStageItem = go.GetComponent<StageItem>();
        curStageItem.init();
    }

    /// <summary>
    /// The same stage again, with a new plane.
    /// </summary>
    public void reLoadStage()
    {
        isFirst = false;
        curStageItem.resetStage();
    }

    /// <summary>
    /// Drops this stage and loads the one colStageId names now (the caller has raised the index).
    /// </summary>
    public void loadNextStage()
    {
        isFirst = false;
        sm.res.destroyGameObject(curStageItem.gameObject);
        loadStage();
    }
}
