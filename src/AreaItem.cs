using UnityEngine;

/// <summary>
/// A piece of scenery that StageItem shows only while the plane is within showDis of it along z.
/// </summary>
public class AreaItem : MonoBehaviour
{
    public float showDis = 200;
}
