using UnityEngine;

/// <summary>
/// Touch input. In Ready, while canDrag, a press and drag pulls the plane back behind the rope and
/// a release with a real pull launches it; in Fly a drag shows the joystick and steers the plane.
/// </summary>
public class ClickSys : MonoBehaviour
{
    public bool canDrag;
    /// <summary>
    /// Steering from -1 (left) to 1 (right), read by PlaneControl.
    /// </summary>
    public float steer;
    Vector3 downPos;
    bool isDown;

    void Update()
    {
        if (sm.stage == null || !sm.stage.curStageItem)
        {
            return;
        }
        StageItem stage = sm.stage.curStageItem;
        if (stage.gameState == GameState.Ready && canDrag)
        {
            pull(stage);
        }
        else if (stage.gameState == GameState.Fly)
        {
            steerPlane();
        }
        else if (isDown)
        {
            isDown = false;
            steer = 0;
            sm.ui.panel<GamePanel>().joyPad.hidePad();
        }
    }

    /// <summary>
    /// A drag of 600 px down is a full pull, 34 behind the rope posts; a drag sideways aims the
    /// other way, up to 10 aside. A release under a tenth of a full pull puts the plane back.
    /// </summary>
    void pull(StageItem stage)
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDown = true;
            downPos = Input.mousePosition;
        }
        if (!isDown)
        {
            return;
        }
        Vector3 d = (Input.mousePosition - downPos) * 34 / 600;
        stage.setPlanePos(stage.planePos + new Vector3(Mathf.Clamp(d.x, -10, 10), 0, Mathf.Clamp(d.y, -34, 0)));
        if (Input.GetMouseButtonUp(0))
        {
            isDown = false;
            if (stage.dir.z < 3.4f)
            {
                stage.setPlanePos(stage.planePos);
                return;
            }
            steer = 0;
            stage.gameState = GameState.Fly;
            // The move guide shows on the first guideMoveCount flights.
            if (gm.stage.guideCount < FactorManager.Instance.guideMoveCount)
            {
                gm.stage.guideCount++;
                showMoveGuide();
            }
        }
    }

    async void showMoveGuide()
    {
        await sm.ui.openPanel2<GuidePanel>();
        sm.ui.panel<GuidePanel>().setMoveGuide();
    }

    /// <summary>
    /// The stick's offset from the press point steers: 80 px aside is a full turn.
    /// </summary>
    void steerPlane()
    {
        JoyPad joyPad = sm.ui.panel<GamePanel>().joyPad;
        if (Input.GetMouseButtonDown(0))
        {
            isDown = true;
            downPos = Input.mousePosition;
            joyPad.setPad(downPos);
        }
        if (!isDown)
        {
            return;
        }
        Vector3 d = Input.mousePosition - downPos;
        joyPad.setStick(d);
        steer = Mathf.Clamp(d.x / 80, -1, 1);
        if (Input.GetMouseButtonUp(0))
        {
            isDown = false;
            steer = 0;
            joyPad.hidePad();
        }
    }
}
