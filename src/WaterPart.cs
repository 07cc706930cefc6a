/*
 * While the current stage is in Fly, sets its plane's isINWater flag when an object whose name
 * starts with MainRigidbody enters this trigger.
 */
using System;
using UnityEngine;

public class WaterPart : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (sm.stage.curStageItem.gameState == GameState.Fly && !sm.stage.curStageItem.plane.isINWater)
        {
            if (other.gameObject.name.StartsWith("MainRigidbody"))
            {
                sm.stage.curStageItem.plane.isINWater = true;
            }
        }
    }
}
