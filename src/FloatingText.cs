using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The metres flown, shown over the landing flag and rising a little.
/// </summary>
public class FloatingText : MonoBehaviour
{
    public void init(int dis)
    {
        GetComponentInChildren<TextMeshProUGUI>().text = dis + "M";
        transform.DOMove(transform.position + Vector3.up, 1);
    }
}
