/*
 * Switches between Cinemachine virtual cameras found under this object, activating at most one of
 * the five main views per game state, and maps world points onto the bottom UI layer. init must
 * run first: it looks up the cameras and the coin anchor by child name, hides the line camera and
 * starts in the Wait view. setCam, setLine and setFar then toggle single cameras on top of that
 * state, while setPlane points the plane-following cameras at a target.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraManager : MonoBehaviour
{
    public Camera camera_;
    CinemachineVirtualCamera vcam1;
    CinemachineVirtualCamera vcam2;
    CinemachineVirtualCamera vcam3;
    CinemachineVirtualCamera vcam4;
    CinemachineVirtualCamera vcam5;
    CinemachineVirtualCamera vcam_line;
    public Transform coinPos;
    /// <summary>
    /// Must run before the other methods, since each of them reads the cameras assigned here.
    /// </summary>
    public void init()
    {
        coinPos = SMTool.Find<Transform>(gameObject, "coinPos");
        camera_ = SMTool.Find<Camera>(gameObject, "Camera");

        vcam1 = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam1");
        vcam2 = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam2");
        vcam3 = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam3");
        vcam4 = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam4");
        vcam5 = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam5");
        vcam_line = SMTool.Find<CinemachineVirtualCamera>(gameObject, "CM vcam_line");

        vcam_line.gameObject.SetActive(false);

        showCam(global::GameState.Wait);
    }

    public void setPlane(Transform look)
    {
        // Only vcam1, vcam4 and vcam5 track the target; vcam2, vcam3 and vcam_line keep whatever
        // Follow and LookAt they already have.
        vcam1.Follow = vcam4.Follow = vcam5.Follow = look;
        vcam1.LookAt = vcam4.LookAt = vcam5.LookAt = look;
    }

    /// <summary>
    /// Turns off vcam1, vcam2, vcam4 and vcam5, then shows or hides cam and sets vcam3 to the
    /// opposite, so with show false vcam3 becomes the fallback view. If cam is vcam3 itself, the
    /// last line wins, so show true leaves vcam3 on.
    /// </summary>
    public void setCam(CinemachineVirtualCamera cam,bool show= true)
    {
        vcam1.gameObject.SetActive(false);
        vcam2.gameObject.SetActive(false);
        vcam3.gameObject.SetActive(!show);
        vcam4.gameObject.SetActive(false);
        vcam5.gameObject.SetActive(false);

        cam.gameObject.SetActive(show);
    }
    public void setLine(bool show)
    {
        setCam(vcam_line, show);
    }
    /// <summary>
    /// Swaps between vcam1 and vcam5 only; far true turns on vcam5, and the other cameras keep
    /// their state.
    /// </summary>
    public void setFar(bool far)
    {
        if (far)
        {
            vcam1.gameObject.SetActive(false);
            vcam5.gameObject.SetActive(true);
        }
        else
        {
            vcam1.gameObject.SetActive(true);
            vcam5.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each branch is a separate if, so an unlisted state changes nothing. Finish hides all five
    /// main cameras, and no branch touches vcam_line.
    /// </summary>
    public void showCam(GameState gameState)
    {
        if (gameState == global::GameState.Fly)
        {
            vcam1.gameObject.SetActive(true);
            vcam2.gameObject.SetActive(false);
            vcam3.gameObject.SetActive(false);
            vcam4.gameObject.SetActive(false);
            vcam5.gameObject.SetActive(false);
        }
        if (gameState == global::GameState.Ready)
        {
            vcam1.gameObject.SetActive(false);
            vcam2.gameObject.SetActive(true);
            vcam3.gameObject.SetActive(false);
            vcam4.gameObject.SetActive(false);
            vcam5.gameObject.SetActive(false);
        }
        if (gameState == global::GameState.Wait)
        {
            vcam1.gameObject.SetActive(false);
            vcam2.gameObject.SetActive(false);
            vcam3.gameObject.SetActive(true);
            vcam4.gameObject.SetActive(false);
            vcam5.gameObject.SetActive(false);
        }
        if (gameState == global::GameState.Finish)
        {
            vcam1.gameObject.SetActive(false);
            vcam2.gameObject.SetActive(false);
            vcam3.gameObject.SetActive(false);
            vcam4.gameObject.SetActive(false);
            vcam5.gameObject.SetActive(false);
        }
    }

    public void Update2(float dt)
    {

    }
    /// <summary>
    /// Uses Camera.main rather than camera_. The screen point is projected onto the plane of the
    /// bottom UI layer as seen by the UI camera; if that ray misses the plane, the out value stays
    /// at zero and zero is returned.
    /// </summary>
    public Vector3 WorldPointToUIPoint(Vector3 point)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(point);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(sm.ui.layer_bottom as RectTransform, screenPosition, sm.ui.uiCamera, out Vector3 uiPosition);
        return uiPosition;
    }


}
