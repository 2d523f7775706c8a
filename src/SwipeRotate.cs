using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The battle's swipe area: a horizontal drag turns the planet about z.
/// </summary>
public class SwipeRotate : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public PointerEventData eventDataTemp;

    // Degrees per pixel of horizontal drag.
    [SerializeField] private float rotateFactor = 0.3f;

    private bool isDrag = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        eventDataTemp = eventData;
        isDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }

        // Dragging right turns the planet clockwise.
        GameManager.Instance.myPlanet.transform.Rotate(0f, 0f, -eventData.delta.x * rotateFactor);
    }

    // UIManager passes eventDataTemp, which is null when no drag was started.
    public void OnPointerUp(PointerEventData eventData)
    {
        AutoRotateOff();
    }

    public void AutoRotateOff()
    {
        isDrag = false;
        eventDataTemp = null;
    }
}
