/*
 * Tracks how many of each configured item the player holds and saves them as one blob under
 * "playerData" through the remote path. init creates an entry for every item in the config table,
 * with count 0 when nothing is saved; map keys are item ids as decimal strings. AddItem and
 * DecItem change the count, save at once, raise ItemUpdateed, and refresh the game panel for gold
 * or diamonds.
 */
using System;
using System.Collections.Generic;
using com.SelveLia.proto;
using UnityEngine;

public class PlayerDataManager : BaseDataManager
{
    private readonly Dictionary<string, PlayerData> playerData = new();
    private PlayerSaveDataAll playerSaveDataAll = new();
    private long lastTime;

    /// <summary>
    /// 引导过的次数
    /// </summary>
    public int guideShootCount
    {
        // Stored directly in PlayerPrefs, outside the saved blob.
        get => PlayerPrefs.GetInt("guideShootCount", 0);
        set => PlayerPrefs.SetInt("guideShootCount", value);
    }

    public event Action<ItemId> ItemUpdateed;

    public override void init()
    {
        saveName = "playerData";
        base.initRemote<PlayerSaveDataAll>();
        base.initBaseData<PlayerSaveDataAll>();

        var list = gm.tbl.cfg.GetitemList();
        playerSaveDataAll = baseData as PlayerSaveDataAll;
        var d = playerSaveDataAll?.playerSaves;
        // Driven by the config list, so saved entries for items no longer in the config are not
        // loaded and are dropped at the next save.
        foreach (var t in list)
        {
            var n = t.id.ToString();
            var t1 = new PlayerData();
            if (d.TryGetValue(n, out var value))
            {
                t1.Load(value);
            }
            else
            {
                value = new PlayerSaveData();
                value.id = t.id;
                value.count = 0;

                t1.Load(value);
            }

            playerData.Add(n, t1);
        }
    }

    /// <summary>
    /// 获取物品数量
    /// </summary>
    /// <param name="itemid"></param>
    /// <returns></returns>
    public int ItemCount(ItemId itemid)
    {
        // Throws KeyNotFoundException for an id that is not in the config table.
        return playerData[((int)itemid).ToString()].count;
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="count"></param>
    public void AddItem(ItemId itemid, int count)
    {
        // Zero or negative counts are ignored; DecItem handles removals.
        if (count <= 0)
            return;
        playerData[((int)itemid).ToString()].count += count;

        savePlayerData();
        // Listeners are notified after the new count has been saved.
        ItemUpdateed?.Invoke(itemid);

        if (itemid == ItemId.Gold)
        {
            sm.ui.panel<GamePanel>().setAddMoney(count);
            sm.ui.panel<GamePanel>().refreshMoney();
        }

        if (itemid == ItemId.Diamond)
        {
            sm.ui.panel<GamePanel>().refreshDiamond();
        }
    }

    /// <summary>
    /// 消耗物品
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="count"></param>
    public void DecItem(ItemId itemid, int count)
    {
        if (count <= 0)
            return;
        playerData[((int)itemid).ToString()].count -= count;

        savePlayerData();

        if (itemid == ItemId.Gold)
        {
            sm.ui.panel<GamePanel>().setAddMoney(-count);
            sm.ui.panel<GamePanel>().refreshMoney();
        }

        ItemUpdateed?.Invoke(itemid);
    }

    //增加金币
    public void AddGold(int count)
    {
        AddItem(ItemId.Gold, count);
    }

    //消耗金币
    public void DecGold(int count)
    {
        DecItem(ItemId.Gold, count);
    }

    //清除
    public void clear()
    {
        // Only gold is reset; every other item keeps its count.
        playerData[((int)ItemId.Gold).ToString()].count = 0;
        sm.ui.panel<GamePanel>().refreshMoney();
        savePlayerData();
    }

    //存储数据
    private void savePlayerData()
    {
        var d = new Dictionary<string, PlayerSaveData>();
        foreach (var k in playerData.Keys)
        {
            var t = playerData[k].GetSaveData(new PlayerSaveData());
            d.Add(k, t);
        }

        playerSaveDataAll.playerSaves = d;
        // initRemote always sets isRemote, so every save here also goes to the server.
        saveRemote(playerSaveDataAll);
    }
}
