using UnityEngine;

public class BattleManager
{
    public bool showAdIcon = true;
    public FightManager fightManager;
    public float gameTime;
    public bool isPC = true;
    private float adTime = -1f;
    private bool playMusic;
    private float waitMusicTime;
    private bool isPerAd;
    private float ingRefreshTime;

#if UNITY_WEBGL
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern float HelloFloat();
#endif

    public void init()
    {
        fightManager = new FightManager();
        fightManager.Init();

        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                Debug.Log("当前平台————PC");
                break;
            case RuntimePlatform.Android:
                Debug.Log("当前平台————Android");
                break;
            case RuntimePlatform.IPhonePlayer:
                Debug.Log("当前平台————IOS");
                break;
            case RuntimePlatform.WebGLPlayer:
                Debug.Log("当前平台————WebGL");
                break;
            default:
                Debug.Log("当前平台————" + Application.platform);
                break;
        }

#if UNITY_WEBGL
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            float mType = HelloFloat();
            if (mType == 1f)
            {
                isPC = false;
                UnityEngine.Debug.Log("移动端");
            }
            else if (mType == 2f)
            {
                isPC = true;
                UnityEngine.Debug.Log("电脑端");
            }
        }
#endif

        resetTime();
    }

    public void enterGameScene()
    {
        sm.stage.loadStage();
    }

    public void resetTime()
    {
    }

    /// <summary>
    /// 更新函数——挂载在Timer脚本，通过Timer来控制速度
    /// </summary>
    /// <param name="dt"></param>
    public async void Update2(float dt)
    {
        gameTime += Time.deltaTime;

        fightManager.Update2(dt);

        if (!playMusic)
        {
            waitMusicTime += dt;
            if (waitMusicTime >= 20f)
            {
                playMusic = true;
                sm.audio.setBGMVolume();
            }
        }

        //自动广告
        if (adTime == -1f)
        {
            return;
        }

        if (sm.btl.fightManager.isWatchAd)
        {
            Debug.Log("正在看广告中");
            return;
        }

        if (isPerAd)
        {
            return;
        }

        ingRefreshTime += Time.deltaTime;
    }

    public string GetGameTimeString()
    {
        return gameTime.ToString("#0.000");
    }

    /// <summary>
    /// 移除节点
    /// </summary>
    /// <param name="parent"></param>
    public void RemoveAllChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            sm.res.destroyGameObject(child.gameObject);
        }
    }
}
