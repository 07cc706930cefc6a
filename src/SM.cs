/*
 * Holds the game's shared managers as static fields so any script can reach them through sm. init
 * must run before they are used: it builds the plain managers and fetches component managers from
 * the gameHolder and ClickSys scene objects. Update2 then advances the battle, pool, task, stage
 * and tween managers once per tick with the caller's delta time.
 */
using UnityEngine;
using UnityEngine.UI;

public static class sm{
   public static UIManager ui;
    public static ResManager res;
    public static PoolManager pool;
    public static DelayManager delay;
    public static ADManager ads;
    public static BattleManager btl;
    public static StageManager stage;
    public static MaterialManager mat;
    public static AudioManager audio;
    public static TaskManager task;
    public static TweenManager tween;
    public static Statistiscs stat;
   
    public static CameraManager camera;

    public static ClickSys clickSys;

    /// <summary>
    /// Resolved on every read from the Third singleton, so it always returns whatever platform that
    /// singleton currently holds.
    /// </summary>
    public static BasePlatform third
    {
        get
        {
            return Third.Instance.platform;
        }
    }


    /// <summary>
    /// Managers are created in this order, with ui and tween first; the lookups need scene objects
    /// named gameHolder and ClickSys.
    /// </summary>
    public static void init()
    {
        Debug.Log("sm初始化" + Time.timeSinceLevelLoad);
        ui = new UIManager();
        ui.initSelf();
        tween = new TweenManager();
        tween.init();

        res = GameObject.Find("gameHolder").GetComponent<ResManager>();
        res.init();
        delay = new DelayManager();
        delay.init();
        btl = new BattleManager();
        btl.init();
        stage = GameObject.Find("gameHolder").GetComponent<StageManager>();
        stage.init();

        audio = GameObject.Find("gameHolder").GetComponent<AudioManager>();
        audio.init();

        mat = GameObject.Find("gameHolder").GetComponent<MaterialManager>();
       

        clickSys = GameObject.Find("ClickSys").GetComponent<ClickSys>();

        pool = new PoolManager();
        pool.init();
        task = new TaskManager();

        ads = new ADManager();
        ads.init();

        stat = new Statistiscs();

        Debug.Log("sm初始化完毕" + Time.timeSinceLevelLoad);
    }

    /// <summary>
    /// task.Update2 takes no dt because it reads real time itself.
    /// </summary>
    public static void Update2(float dt)
    {
        btl.Update2(dt);
        pool.update2(dt);
        task.Update2();
        stage.Update2(dt);
        tween.Update2(dt);
    }  
}
