/*
 * Makes raycasts hit only outside this mask's rectangle, and everywhere while the mask is
 * inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mask1 : Mask
{
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!isActiveAndEnabled)
            return true;

        return !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }
}
