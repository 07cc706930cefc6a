/*
 * Toggles a switch between its ON and OFF child objects: init looks both up once and shows the
 * given state, and reset later shows one and hides the other.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 开关
/// </summary>
public class OnOffBtn : MonoBehaviour
{
    GameObject btn_switch_on;
    GameObject btn_switch_off;
    public void init(bool on)
    {
        btn_switch_on = SMTool.Find(gameObject, "ON");
        btn_switch_off = SMTool.Find(gameObject, "OFF");
        reset(on);
    }
    public void reset(bool on)
    {
        if (on)
        {
            SMTool.MSetActive(btn_switch_off, false);
            SMTool.MSetActive(btn_switch_on, true);
        }
        else
        {
            SMTool.MSetActive(btn_switch_off, true);
            SMTool.MSetActive(btn_switch_on, false);
        }
    }
}
