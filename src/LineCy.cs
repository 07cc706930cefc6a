using UnityEngine;

/// <summary>
/// One rope piece: its mesh runs one unit along local z and is stretched from one point to another.
/// </summary>
public class LineCy : MonoBehaviour
{
    MeshRenderer mr;
    public float maxLen = 5;

    public void init()
    {
        mr = GetComponentInChildren<MeshRenderer>();
        resetMat();
    }

    /// <summary>
    /// Puts the piece at a, turned toward b and as long as the distance; a == b leaves it zero long.
    /// </summary>
    public void init1(Vector3 a, Vector3 b)
    {
        Vector3 d = b - a;
        transform.position = a;
        if (d.magnitude > 0)
        {
            transform.eulerAngles = new Vector3(-Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
        transform.localScale = new Vector3(1, 1, d.magnitude);
    }

    /// <summary>
    /// Just after launch the rope follows the plane only up to maxLen.
    /// </summary>
    public void init2(Vector3 a, Vector3 b)
    {
        if ((b - a).magnitude > maxLen)
        {
            b = a + (b - a).normalized * maxLen;
        }
        init1(a, b);
    }

    /// <summary>
    /// The rope material of the slingshot tier: one tier each 5 levels, 4 in all, as StageItem's
    /// changeRopeMat.
    /// </summary>
    public void resetMat()
    {
        int tier = Mathf.Min((gm.buff.getLevel(BuffType.Begin) - 1) / 5, 3);
        mr.sharedMaterial = sm.mat.lineMats[tier];
    }
}
