/*
 * Switches between a general guide overlay and a movement overlay; none of its methods leaves both
 * showing, and init starts with the movement overlay hidden.
 */
using UnityEngine;

public class GuidePanel : BasePanel
{
    GameObject guideNode,guideMoveNode;

    public override void init() {
        base.init();
        guideNode = SMTool.Find(gameObject, "guideNode");
        guideMoveNode = SMTool.Find(gameObject, "guideMoveNode");
        hideMoveGuide();
    }

    public void setGuid(bool show) {
        guideMoveNode.SetActive(false);
        guideNode.SetActive(show);
    }

    public void setMoveGuide() {
        guideNode.SetActive(false);
        guideMoveNode.SetActive(true);
    }
    public void hideMoveGuide() {
        guideMoveNode.SetActive(false);
    }
}
