/*
 * Runs the last startup steps and the per-frame tick. load waits for gm.init's callback, then sets
 * the frame rate, runs sm.init and hands off to Loading.onLoadDone. Only after that does Update
 * start calling the three tick methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
   


    public  void init()
    {       
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Application.targetFrameRate = 60;          
        }        
        this.load();
    }

    public  void load()
    {
        gm.init(() => {

            if (gm.account.isHigh == 1)
            {
                Application.targetFrameRate = 30;
            }
            else
            {
                Application.targetFrameRate = 60;

            }
            Loading.instance.SetLoadingProgress(0.05f);
            sm.init();
            Loading.instance.SetLoadingProgress(0.06f);
            Loading.instance.onLoadDone();
            canUpdate = true;
        });
    }


    bool canUpdate = false;
    private void Update()
    {
        if (canUpdate)
        {
            // Clamps the step, so a 0.5 second frame advances the timers by only 0.1.
            float dt = Mathf.Min(Time.deltaTime, 0.1f);
            sm.Update2(dt);
            sm.delay.Update(dt);
            gm.Update2(dt);
        }

    }
}
