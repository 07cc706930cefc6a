/*
 * Runtime item count paired with its config row, looked up by id in Load; only id and count are
 * stored, and PlayerSaveDataAll keys them by id string.
 */
using System.Collections.Generic;

public class PlayerData
{
    public int id;
    public int count;
    public com.SelveLia.proto.itemConfig cfg;

    public void Load(PlayerSaveData saveData)
    {
        id = saveData.id;
        count = saveData.count;
        cfg = gm.tbl.cfg.Getitem(id);
    }

    public PlayerSaveData GetSaveData(PlayerSaveData saveData)
    {
        saveData.id = id;
        saveData.count = count;
        return saveData;
    }
}

[System.Serializable]
public class PlayerSaveData
{
    public int id;
    public int count;
}

[System.Serializable]
public class PlayerSaveDataAll : BaseSaveData
{
    public Dictionary<string, PlayerSaveData> playerSaves = new();
}
