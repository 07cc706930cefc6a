/*
 * Shows the loading bar and chains startup. Awake runs Third, FactorManager and ServerManager
 * init, each inside the previous one's callback, then calls GameManager.init, whose callback leads
 * back to onLoadDone. Progress is set to fixed values from 0.01 up to 0.08 along that chain.
 * onLoadDone opens the game panel, enters the scene, and schedules or shows the ads based on the
 * day count. hideLoading destroys this object, at most once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Linq;
using Cinemachine;
using DG.Tweening.Core.Easing;
using UnityEngine.SocialPlatforms;

public class Loading : MonoBehaviour
{
    public static Loading instance;
    TextMeshProUGUI lbl_pro;
    Image front;
    public Image logoitem;
    public Image logo;
    private bool isDestroy = false;

    void Awake()
    {
        instance = this;
        // The child objects are found by name; lbl_pro and front must exist, because Awake writes
        // to both immediately.
        Debug.Log("---Loading开始运行，初始化第三方框架" + Time.timeSinceLevelLoad); lbl_pro = SMTool.Find<TextMeshProUGUI>(this.gameObject, "#Process");
        front = SMTool.Find<Image>(this.gameObject, "Front");
        logo = SMTool.Find<Image>(this.gameObject, "logo");
        front.fillAmount = 0;
        lbl_pro.text = "0%";
        this.SetLoadingProgress(0.01f);
       
        // Each init starts only in the previous one's callback, so the order is fixed. The last
        // step needs an object named "gameHolder" that carries a GameManager.
        Third.Instance.init(() => {
            SetLoadingProgress(0.02f);
            Debug.Log("---初始化第三方框架完成，加载远程配置" + Time.timeSinceLevelLoad);
            FactorManager.Instance.init(() => {
                Third.Instance.platform.onLoadDone();
                Third.Instance.platform.smOnLoadDone();
                this.GetLogo(FactorManager.Instance.logoPngUrl);
                Debug.Log(FactorManager.Instance.stages + "stages====");
                // stageList is filled from the "|"-separated stages text only when it is empty, so
                // "a|b" gives two entries and an existing list is kept.
                if (FactorManager.Instance.stageList.Count == 0)
                {
                    FactorManager.Instance.stageList = FactorManager.Instance.stages.Split("|").ToList();
                }              
                this.SetLoadingProgress(0.03f);
                AbChoiceManager.Instance.init();
                 Debug.Log("---远程开关加载完毕，加载远程数据"+Time.timeSinceLevelLoad);
                ServerManager.Instance.init(() => {
                    SetLoadingProgress(0.04f);
                    Debug.Log("---远程数据加载完毕，游戏框架" + Time.timeSinceLevelLoad);
                    GameObject.Find("gameHolder").GetComponent<GameManager>().init();
                });
            });
        });
    }
    

    /// <summary>
    /// Callers cannot await this async void method; the steps below run once openPanel2 finishes.
    /// </summary>
    public async void onLoadDone()
    {
        Debug.Log("---onLoadDone" + Time.timeSinceLevelLoad);
        Statistiscs.smCusOnceEvent("stay_load");
        this.SetLoadingProgress(0.07f);
        await sm.ui.openPanel2<GamePanel>();
        Debug.Log("---GamePanel" + Time.timeSinceLevelLoad);
        this.SetLoadingProgress(0.08f);
        sm.btl.enterGameScene();
        this.setDay();
        Debug.Log("----smOnLoadDone------");
        Debug.Log("---dayCount------" + gm.account.dayCount);
        Debug.Log("--gm.account.showADtime-----" + gm.account.showADtime);
        // On the first counted day, the first launch waits FactorManager.CDTime and later launches
        // wait 100. From day two on, the ads show at once.
        if (gm.account.dayCount == 1)
        {
            if (gm.account.showADtime == 0)
            {
                Debug.Log("----首天--首次倒计时：" + FactorManager.CDTime);
                sm.delay.AddTimeTask(() => {
                    this.showAllAd();
                    Debug.Log("----------------开始展示广告 =" + FactorManager.showAD);
                }, FactorManager.CDTime, -1);
                // Incremented right after scheduling, so only the first launch on day one uses the
                // configured CDTime.
                gm.account.showADtime++;
            }
            else
            {
                // This overwrites the shared static CDTime, so any later reader sees 100.
                FactorManager.CDTime = 100;
                Debug.Log("----首天--非首次倒计时：" + FactorManager.CDTime);
                sm.delay.AddTimeTask(() => {
                    this.showAllAd();
                    Debug.Log("----------------开始展示广告 =" + FactorManager.showAD);
                }, FactorManager.CDTime, -1);
            }
        }
        else
        {
            this.showAllAd();
        }
    }

    private void showAllAd()
    {
        PlatformWeixin.showCustomAd(FactorManager.nativeAdId_ML);
        sm.third.showIntertitalAd();
        PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PL3);
        PlatformWeixin.showCustomAd(FactorManager.nativeAdId_PR3);
        FactorManager.showAD = true;
    }

    public void SetLoadingProgress(float progress)
    {
        // The boolean test on a destroyed Unity object is false, so the update is skipped once the
        // Image is gone. A progress of 0.5 fills half the bar and shows "50%".
        if (front)
        {
            front.fillAmount = progress;
            lbl_pro.text = Math.Floor(progress * 100).ToString() + "%";
        }
    }

    public void SetLoadingProgress(string str)
    {
        if (front)
        {           
            lbl_pro.text = str;
        }
    }

    public void hideLoading()
    {
        // The flag makes repeat calls do nothing, so the stay_game event is sent once and the
        // object is destroyed once.
        if (this.isDestroy == true) return;
        Statistiscs.smCusOnceEvent("stay_game");
        this.isDestroy = true;
        sm.res.destroyGameObject(this.gameObject);
    }

    public void setDay()
    {
       
    }



    /// <summary>
    /// Does nothing when logoitem is unassigned. On success, the sprite is shown at native size and
    /// scaled from 0 to 1 over 0.5 seconds with DOTween.
    /// </summary>
    private void GetLogo(string uri)
    {
        if (logoitem) {
            UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(uri);
            Debug.Log("开始网络连接" + Time.timeSinceLevelLoad);
            Debug.Log("远程图片地址" + uri);
            webRequest.SendWebRequest().completed += (asyncOperation) =>
            {              
                if (webRequest.result == UnityWebRequest.Result.Success)
                {
                    Texture2D texture = ((DownloadHandlerTexture)webRequest.downloadHandler).texture;
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    logoitem.sprite = sprite;
                    logoitem.SetNativeSize();
                    logoitem.gameObject.SetActive(true);
                    logoitem.transform.localScale = new Vector3(0, 0, 0);
                    logoitem.transform.DOScale(1, 0.5f);
                    
                }
                else
                {
                    Debug.Log(string.Format("远程图片异常: {0}, {1}", webRequest.responseCode, webRequest.error));
                }
                // The request is disposed in both outcomes, after any texture has been turned into
                // a sprite.
                webRequest.Dispose();
            };
        }
    }
}
