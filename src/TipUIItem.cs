/*
 * Shows a short animated text tip: init caches the Animation and label and hides the object,
 * showText plays one message and hides again after 0.6 s, and clear destroys the object through
 * sm.res.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TipUIItem : MonoBehaviour
{
    Animation ani;
    TextMeshProUGUI lbl_text;
    bool isBusy = false;
    public void init()
    {
        ani = gameObject.GetComponent<Animation>();
        lbl_text = SMTool.Find<TextMeshProUGUI>(gameObject, "TMP");
        SMTool.MSetActive(gameObject, false);
    }
    /// <summary>
    /// return if can show
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public bool showText(string str)
    {
        // A second call during those 0.6 s returns false and its text is not shown.
        if (isBusy)
            return false;
        isBusy = true;
        SMTool.MSetActive(gameObject, true);
        lbl_text.text = str;
        ani.Play();
        sm.delay.AddTimeTask(() =>
        {
            SMTool.MSetActive(gameObject, false);
            isBusy = false;
        }, 0.6f);

        return true;
    }

    //销毁自己
    public void clear()
    {
        sm.res.destroyGameObject(this.gameObject);
    }
}
