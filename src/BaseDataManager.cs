/*
 * Loads and saves one JSON blob per subclass under the PlayerPrefs key saveName, and can mirror it
 * to a server through ServerManager. A subclass sets saveName, calls init2 (local only) or
 * initRemote, and then initBaseData to turn dataString into baseData. A source is accepted only if
 * it parses as the subclass's save type; a single space in dataString marks that no usable data
 * was found. Saving serialises the staged object, writes it to PlayerPrefs, and pushes it to the
 * server when isRemote is set.
 */
using LitJson;
using UnityEngine;

public class BaseDataManager
{
    /// <summary>
    /// 本地数据源的存储键值名称，记录于 <see cref="PlayerPrefs"/> 中。
    /// 为其值指定数据，使存储数据不污染 <see cref="PlayerPrefs"/>。
    /// </summary>
    public string saveName;

    protected BaseSaveData baseData;
    /// <summary>
    /// Holds the last loaded or saved JSON, or " " when there is none.
    /// </summary>
    public string dataString;
    public bool isRemote;
    /// <summary>
    /// Set by a save call and cleared by basesave, so a staged object is written once however often
    /// basesave runs.
    /// </summary>
    private bool canSave;
    private BaseSaveData curSaveData;

    public virtual void init()
    {
    }

    public virtual void init2<T>() where T : BaseSaveData, new()
    {
        isRemote = false;
        gm.AddDataManager(this);
        dataString = PlayerPrefs.GetString(saveName, " ");
        // Falls back when the key is missing or its JSON doesn't parse as T.
        if (dataString == " " || !checkData2<T>(dataString))
        {
            var oldData = load_old();
            // As shown, load_old returns an empty string, so this test fails and dataString ends
            // as " ".
            if (oldData != null && oldData.Length > 2)
            {
                dataString = oldData;
                if (checkData2<T>(dataString))
                {
                    PlayerPrefs.SetString(saveName, dataString);
                }
                else
                {
                    dataString = " ";
                }
            }
            else
            {
                dataString = " ";
            }
        }
    }

    public virtual void initRemote<T>() where T : BaseSaveData, new()
    {
        // isLocalFirst decides whether PlayerPrefs or the server is tried first; either way, the
        // other source is the second choice.
        if (ServerManager.Instance.isLocalFirst)
        {
            initRemoteByLocalFirst<T>();
            return;
        }

        initRemoteByRemoteFirst<T>();
    }

    private void initRemoteByLocalFirst<T>() where T : BaseSaveData, new()
    {
        isRemote = true;
        gm.AddDataManager(this);
        dataString = PlayerPrefs.GetString(saveName, " ");
        if (dataString == " " || !checkData2<T>(dataString))
        {
            // The server copy is not written back to PlayerPrefs here; it reaches PlayerPrefs on
            // the next save.
            dataString = ServerManager.Instance.loadRemoteData2(this);
            if (dataString == " " || !checkData2<T>(dataString))
            {
                var oldData = load_old();
                if (oldData != null && oldData.Length > 2)
                {
                    dataString = oldData;
                    if (checkData2<T>(dataString))
                    {
                        PlayerPrefs.SetString(saveName, dataString);
                    }
                    else
                    {
                        dataString = " ";
                    }
                }
                else
                {
                    dataString = " ";
                }
            }
        }
    }

    private void initRemoteByRemoteFirst<T>() where T : BaseSaveData, new()
    {
        isRemote = true;
        gm.AddDataManager(this);
        dataString = ServerManager.Instance.loadRemoteData2(this);
        if (dataString == " " || !checkData2<T>(dataString))
        {
            dataString = PlayerPrefs.GetString(saveName, " ");
            if (dataString == " " || !checkData2<T>(dataString))
            {
                var oldData = load_old();
                if (oldData != null && oldData.Length > 2)
                {
                    dataString = oldData;
                    if (checkData2<T>(dataString))
                    {
                        PlayerPrefs.SetString(saveName, dataString);
                    }
                    else
                    {
                        dataString = " ";
                    }
                }
                else
                {
                    dataString = " ";
                }
            }
        }
    }

    public string load_old()
    {
        return "";
    }

    /// <summary>
    /// Validates by a trial parse: any exception from JsonMapper counts as invalid, and the parsed
    /// object is discarded.
    /// </summary>
    protected bool checkData2<T>(string data) where T : BaseSaveData, new()
    {
        try
        {
            JsonMapper.ToObject<T>(data);
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    protected void initBaseData<T>() where T : BaseSaveData, new()
    {
        if (dataString == " ")
        {
            baseData = new T();
        }
        else
        {
            baseData = JsonMapper.ToObject<T>(dataString);
        }

        // Guards against a deserialisation that yields null, so baseData is non-null when this
        // method returns.
        if (baseData == null)
        {
            Debug.Log("---数据异常!!" + saveName);
            baseData = new T();
        }
    }

    /// <summary>
    /// With isNow false the data is only staged and canSave stays set; gm.Update2 writes it on the
    /// next frame. Whether the server is also updated depends on isRemote from init, not on which
    /// save method is called.
    /// </summary>
    public void saveLocal(BaseSaveData saveData, bool isNow = true)
    {
        canSave = true;
        curSaveData = saveData;
        if (isNow)
        {
            basesave();
        }
    }

    public void saveRemote(BaseSaveData saveData, bool isNow = true)
    {
        canSave = true;
        curSaveData = saveData;
        if (isNow)
        {
            basesave();
        }
    }

    public void basesave()
    {
        if (!canSave)
        {
            return;
        }

        canSave = false;
        // Serialises the object passed to the last save call, not baseData.
        dataString = JsonMapper.ToJson(curSaveData);
        PlayerPrefs.SetString(saveName, dataString);
        // isRemote is set by whichever init path ran, so a manager set up with init2 never
        // contacts the server.
        if (isRemote)
        {
            ServerManager.Instance.saveGameDataRemote();
        }
    }

    public void save_old()
    {
    }
}
