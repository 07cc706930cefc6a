/*
 * Shows an on-screen joystick: setPad places and reveals the pad with the stick centred, setStick
 * moves the stick to a local offset clamped to 80 units, and hidePad hides the pad.
 */
using DG.Tweening;
using UnityEngine;

public class JoyPad : MonoBehaviour
{
    GameObject pad;
    GameObject stick;

    // Start is called before the first frame update
    void Start()
    {
        pad = SMTool.Find(gameObject, "Pad");
        stick = SMTool.Find(pad, "Stick");
    }

    public void setPad(Vector3 pos)
    {

        // Looks the children up here too, in case setPad runs before Start.
        if (pad == null)
        {
            pad = SMTool.Find(gameObject, "Pad");
            stick = SMTool.Find(pad, "Stick");
        }
        SMTool.MSetActive(pad, true);
       
        pad.transform.position = pos;
        stick.transform.localPosition = Vector3.zero;
    }
    public void setStick(Vector3 pos)
    {
        // An offset of (120, 160) has length 200 and is scaled down to (48, 64).
        if (pos.magnitude > 80)
        {
            pos = pos.normalized;
            pos.x = pos.x * 80;
            pos.y = pos.y * 80;
        }
        stick.transform.localPosition = pos;
       
    }
    public void hidePad()
    {
        SMTool.MSetActive(pad, false);
    }
}
