using System.Collections.Generic;
using com.SelveLia.proto;
using LitJson;
using UnityEngine;

namespace com.SelveLia.proto
{
    /// <summary>
    /// One item: its id (ItemId) and the icon prefab that SMResAni flies.
    /// </summary>
    public class itemConfig
    {
        public int id;
        public string pre_name;
    }

    /// <summary>
    /// One stage's light colours, each "r|g|b" on a 0-255 scale; level is the stage index plus 1.
    /// </summary>
    public class stageConfig
    {
        public int level;
        public string skyColor;
        public string equatorColor;
        public string groundColor;
        public string fogColor;
    }

    /// <summary>
    /// All tables, as read from Resources/AllConfig.json.
    /// </summary>
    public class AllConfig
    {
        public List<itemConfig> item = new List<itemConfig>();
        public List<stageConfig> stage = new List<stageConfig>();

        /// <summary>
        /// null for an id not in the table.
        /// </summary>
        public itemConfig Getitem(int id)
        {
            return item.Find((a) => a.id == id);
        }

        public List<itemConfig> GetitemList()
        {
            return item;
        }

        public List<stageConfig> GetStageList()
        {
            return stage;
        }
    }
}

/// <summary>
/// The config tables. They load through Resources because gm.init runs before sm.res exists.
/// </summary>
public class TabelManager
{
    public AllConfig cfg;

    public void LoadAllConfig()
    {
        cfg = JsonMapper.ToObject<AllConfig>(Resources.Load<TextAsset>("AllConfig").text);
    }
}
