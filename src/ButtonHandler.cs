using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press feedback on a wired button: it shrinks a little while held.
/// </summary>
public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Vector3 scale;

    void Awake()
    {
        scale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = scale * 0.9f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = scale;
    }
}
