/*
 * Keeps the level, price and value of four buff types, stored locally under "buffData". init
 * rebuilds the runtime map from saved records and creates defaults for any type without one.
 * upBuff raises a level, scales the price, adds to the value, triggers plane or effect changes,
 * and saves. The getters read the map by the type's name, and the three float lists are indexed by
 * the type's integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffDataManager : BaseDataManager
{
    public Dictionary<string, BuffData> buffData = new();
    private BuffSaveDataAll buffSaveDataAll = new();
    /// <summary>
    /// Starting value per type, used for new records and again by clear.
    /// </summary>
    public List<float> initValue = new() { 15f, 5f, 1f, 3f };
    public List<float> addValue = new() { 0.3f, 0.5f, 0.1f, 0.5f };
    /// <summary>
    /// Larger step, applied at levels 6, 11, 16 and every fifth level after.
    /// </summary>
    public List<float> addValue1 = new() { 1.3f, 1.5f, 0.6f, 0.5f };

    public override void init()
    {
        saveName = "buffData";
        base.init2<BuffSaveDataAll>();
        base.initBaseData<BuffSaveDataAll>();

        var d = (baseData as BuffSaveDataAll).buffSaves;
        // Loops while the type's integer value is below 4, matching the four entries in each list.
        for (var type = BuffType.Begin; (int)type < 4; type++)
        {
            var t1 = new BuffData();
            if (d.TryGetValue(type.ToString(), out var value))
            {
                t1.Load(value);
            }
            else
            {
                value = new BuffSaveData();
                value.id = (int)type;
                value.level = 1;
                // New records start at price 98, while clear resets the price to 100.
                value.price = 98;
                value.value = initValue[value.id];

                t1.Load(value);
            }

            buffData.Add(type.ToString(), t1);
        }
    }

    /// <summary>
    /// 升级技能
    /// </summary>
    /// <param name="type"></param>
    public void upBuff(BuffType type)
    {
        if (buffData.TryGetValue(type.ToString(), out var @value))
        {
            buffData[type.ToString()].level++;
            // The rise factor grows with the stage, e.g. stage 4 gives 1.25, so price 98 becomes
            // (int)122.5 = 122. Above level 30 the factor is 0.05 lower.
            var priceUp = 1.21f + 0.01f * gm.stage.curStageIndex;
            if (buffData[type.ToString()].level > 30)
            {
                priceUp = 1.21f + 0.01f * gm.stage.curStageIndex - 0.05f;
            }

            // Multiplies only while the result stays within int range; otherwise the price is left
            // unchanged.
            if (!(2147483648.0f / priceUp < buffData[type.ToString()].price))
                buffData[type.ToString()].price = (int)(buffData[type.ToString()].price * priceUp);
            //属性加成
            if (buffData[type.ToString()].level % 5 == 1)
            {
                // Applies where level % 5 == 1, i.e. levels 6, 11, 16 and so on; e.g. type 0 gains
                // 1.3 on reaching level 6 and 0.3 on reaching level 7.
                buffData[type.ToString()].value += addValue1[(int)type];
            }
            else
            {
                buffData[type.ToString()].value += addValue[(int)type];
            }


            //飞机
            if (type == BuffType.Plane && buffData[type.ToString()].level % 5 == 1)
            {
                //升级飞机
                sm.stage.curStageItem.setPlane(true);
            }
            else if (type == BuffType.Rocket && buffData[type.ToString()].level < 18 && buffData[type.ToString()].level % 5 == 1)
            {
                //喷射的颜色
                sm.audio.playSound("levelup2", true);
                //更换飞机粒子特效
                sm.stage.curStageItem.resetLineMat();
            }
            else
            {
                // Reached for every other level-up, including Plane and Rocket levels that miss
                // the steps above.
                sm.audio.playSound("levelup", true);
            }


            //发生改变
            saveData();
        }
    }

    /// <summary>
    /// 获取等级
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int getLevel(BuffType type)
    {
        if (buffData.TryGetValue(type.ToString(), out var @value))
        {
            return buffData[type.ToString()].level;
        }

        return 1;
    }

    /// <summary>
    /// 获取增益值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float getValue(BuffType type)
    {
        // Unlike getLevel, this has no fallback: a missing type throws KeyNotFoundException.
        return buffData[type.ToString()].value;
    }

    /// <summary>
    /// 获取价格
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int getPrice(BuffType type)
    {
        return buffData[type.ToString()].price;
    }

    /// <summary>
    /// 是否满级
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool isMax(BuffType type)
    {
        // Always false, so levels have no cap here.
        return false;
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void clear()
    {
        foreach (var k in buffData.Keys)
        {
            buffData[k].level = 1;
            // The value returns to the type's starting value, found by the stored id.
            buffData[k].value = initValue[buffData[k].id];
            buffData[k].price = 100;
        }

        sm.ui.panel<GamePanel>().refreshBuff();
        saveData();
    }

    /// <summary>
    /// 存储数据
    /// </summary>
    private void saveData()
    {
        var d = new Dictionary<string, BuffSaveData>();
        foreach (var k in buffData.Keys)
        {
            var t = new BuffSaveData();
            buffData[k].GetSaveData(t);
            d.Add(k, t);
        }

        buffSaveDataAll.buffSaves = d;
        // Written immediately, since isNow is left true, and only locally because init used init2.
        saveLocal(buffSaveDataAll);
    }
}
