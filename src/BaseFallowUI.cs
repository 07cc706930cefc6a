/*
 * Pins a UI element over a world transform: after init stores the target, Update maps its position
 * into UI space through sm.camera each frame, and clear stops tracking and hands the object back
 * to sm.pool.
 */
using UnityEngine;
public class BaseFallowUI : MonoBehaviour
{
    Transform pos;
    public bool isInit;
    public virtual void init(Transform pos)
    {
        this.pos = pos;
        isInit = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInit)
        {
            return;
        }
        if(pos==null)
        {
            return;
        }
        transform.position = sm.camera.WorldPointToUIPoint(pos.position);
    }
    public void clear()
    {
        isInit = false;
        sm.pool.putItem(this.gameObject);
    }
}
