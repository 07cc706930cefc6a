/*
 * Holds one buff's id, level, price and value at run time, plus a plain serialisable twin for
 * storage; BuffSaveDataAll keys those twins by buff type name.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuffData
{
    public int id;
    public int level;
    public int price;
    public float value;

    public void Load(BuffSaveData saveData)
    {
        id = saveData.id;
        level = saveData.level;
        price = saveData.price;
        value = saveData.value;
    }

    public BuffSaveData GetSaveData(BuffSaveData saveData)
    {
        // Fills the caller's object and returns it, so a fresh instance can be passed inline.
        saveData.id = id;
        saveData.level = level;
        saveData.price = price;
        saveData.value = value;
        return saveData;
    }
}

[System.Serializable]
public class BuffSaveData
{
    public int id;
    public int level;
    public int price;
    public float value;
}

[System.Serializable]
public class BuffSaveDataAll : BaseSaveData
{
    public Dictionary<string, BuffSaveData> buffSaves = new();
}
