using System;
using System.Collections.Generic;
using UnityEngine;
public class gm
{
    public static AccountDataManager account;
    public static PlayerDataManager playerData;
    public static StageDataManager stage;
    public static BuffDataManager buff;
    public static TabelManager tbl;
    public static List<BaseDataManager> baseDataManagerList = new List<BaseDataManager>();
    /// <summary>
    /// Order matters: tables load before the player, stage and buff data that read them. Remote
    /// saving is enabled only after all data is ready.
    /// </summary>
    public static void init(Action action) {
        Debug.Log("gm初始化"+ Time.timeSinceLevelLoad);
        account = new AccountDataManager();
        account.init();
        tbl = new TabelManager();
        tbl.LoadAllConfig();
        playerData = new PlayerDataManager();
        stage = new StageDataManager();
        buff = new BuffDataManager();
        playerData.init();
        Debug.Log("gm————playerData初始化完毕" + Time.timeSinceLevelLoad);
        stage.init();
        Debug.Log("gm————addbuff初始化完毕" + Time.timeSinceLevelLoad);
        buff.init();
        Debug.Log("gm————skin初始化完毕" + Time.timeSinceLevelLoad);
        saveRemote = true;
        action.Invoke();
    }
    public static bool saveRemote = false;
    /// <summary>
    /// Seeded once, when the static field is first initialised, so FactorManager must be ready by
    /// then.
    /// </summary>
    static float timer = FactorManager.Instance.serverUpdateInt;
    /// <summary>
    /// Writes staged saves, then counts down in seconds and autosaves remotely each time the
    /// interval runs out, then resets to the full interval.
    /// </summary>
    public static void Update2(float dt)
    {
        // Saves staged with isNow false are written here, each at most once.
        foreach (BaseDataManager manager in baseDataManagerList)
        {
            manager.basesave();
        }
        timer -= dt;
        if (timer<=0)
        {
            timer = FactorManager.Instance.serverUpdateInt;
            ServerManager.Instance.autosaveGameDataRemote();
        }
    }
    public static void clear() {

        buff.clear();
        stage.clear();
        playerData.clear();
    }
    public static void AddDataManager(BaseDataManager baseData) {
        baseDataManagerList.Add(baseData);
    }
}
