using Cinemachine;
using UnityEngine;

/// <summary>
/// One plane of a plane prefab, with its own simple flight: launched from the pull, it glides while
/// its speed and the Plane buff give lift, turns with ClickSys's steering, is held up by the rocket
/// while pushed, and slides to a stop once it lands on the ground (y = 0).
/// </summary>
public class PlaneControl : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    public GameObject upPos;
    public GameObject lookPos;
    public GameObject connectPoint;
    public string tip;
    public bool stop;
    public bool isINWater;
    ParticleSystem fx;
    bool isFly;
    int push;
    float speed, vy, yaw, glide;

    public void init()
    {
        upPos = SMTool.Find(gameObject, "upPos");
        lookPos = SMTool.Find(gameObject, "lookPos");
        connectPoint = SMTool.Find(gameObject, "connectPoint");
        fx = SMTool.Find<ParticleSystem>(gameObject, "rocketFx");
        isFly = false;
        stop = false;
        isINWater = false;
        push = 0;
        resetThrottle();
    }

    /// <summary>
    /// dir is the pull reflected through the rope midpoint, 34 long along z at a full pull. The
    /// launch speed is the pull share times 2.2 times the Speed buff, so 15 gives 33 m/s, about 17
    /// degrees up.
    /// </summary>
    public void shoot(Vector3 dir)
    {
        speed = Mathf.Clamp01(new Vector3(dir.x, 0, dir.z).magnitude / 34) * gm.buff.getValue(BuffType.Speed) * 2.2f;
        vy = speed * 0.3f;
        yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        isFly = true;
        stop = false;
        // The propeller and engine loops start once a stage; GamePanel.setType stops them on Wait and Finish.
        if (!sm.stage.curStageItem.isPlayingSound)
        {
            sm.stage.curStageItem.isPlayingSound = true;
            sm.audio.playSoundLoopFade("luoxuanjiang");
            sm.audio.playSoundLoopFade("machine");
        }
    }

    /// <summary>
    /// 1 turns the rocket and its sound on, 0 off and puts the flame out.
    /// </summary>
    public void setPush(int push)
    {
        this.push = push;
        if (push == 1)
        {
            sm.audio.playHuoJian();
        }
        else
        {
            sm.audio.stopHuoJian();
            fx.Stop();
        }
    }

    /// <summary>
    /// Boost effect of the free boost: the rocket flame at its normal size.
    /// </summary>
    public void FXTimesOne()
    {
        fx.transform.localScale = Vector3.one;
        fx.Play();
    }

    /// <summary>
    /// Boost effect of a boost paid by an ad: a flame half again as large.
    /// </summary>
    public void FXTimes()
    {
        fx.transform.localScale = Vector3.one * 1.5f;
        fx.Play();
    }

    /// <summary>
    /// Takes the glide of the Plane buff, after an upgrade.
    /// </summary>
    public void resetThrottle()
    {
        glide = gm.buff.getValue(BuffType.Plane);
    }

    /// <summary>
    /// Puts the rocket out; show flashes the flame once, after a FlyTime upgrade.
    /// </summary>
    public void resetRocket(bool show)
    {
        push = 0;
        if (show)
        {
            fx.Play();
        }
    }

    /// <summary>
    /// Flies only in Fly: a pause stops time, and the plane holds still once the run is over. With
    /// the start buffs (Speed 15, Plane 5) a full pull lands about 150 m out along z.
    /// </summary>
    void Update()
    {
        if (!isFly || stop || sm.stage.curStageItem.gameState != GameState.Fly)
        {
            return;
        }
        float dt = Time.deltaTime;
        Vector3 pos = transform.position;
        // Steering turns up to 45 degrees a second, never more than 60 off straight ahead.
        yaw = Mathf.Clamp(yaw + sm.clickSys.steer * 45 * dt, -60, 60);
        if (push == 1)
        {
            speed += 8 * dt;
        }
        speed -= speed * 0.1f * dt;
        if (pos.y > 0)
        {
            // Lift grows with speed and glide but never quite carries the whole weight; the rocket
            // also stops the fall.
            float lift = Mathf.Min(0.95f, glide * speed / 180);
            vy -= 9.8f * (1 - lift) * dt;
            if (push == 1 && vy < 0)
            {
                vy += 5 * dt;
            }
            pos.y = Mathf.Max(0, pos.y + vy * dt);
        }
        else
        {
            // On the ground it slides until still.
            vy = 0;
            speed -= 10 * dt;
            if (speed <= 0.1f)
            {
                speed = 0;
                stop = true;
            }
        }
        pos += new Vector3(Mathf.Sin(yaw * Mathf.Deg2Rad), 0, Mathf.Cos(yaw * Mathf.Deg2Rad)) * speed * dt;
        transform.position = pos;
        transform.eulerAngles = new Vector3(-Mathf.Atan2(vy, speed) * Mathf.Rad2Deg, yaw, 0);
    }
}
