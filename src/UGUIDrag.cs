using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch area: raises its RectTransform and the pointer in its parent's space on press, drag and
/// release. While dragged it follows the pointer before Event_Draging is raised.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    public event ED_2Param<RectTransform, Vector2> Event_PointerDown;
    public event ED_2Param<RectTransform, Vector2> Event_Draging;
    public event ED_2Param<RectTransform, Vector2> Event_DragEnd;

    RectTransform mRect;

    void Awake()
    {
        mRect = (RectTransform)transform;
    }

    Vector2 ToParentSpace(PointerEventData eventData)
    {
        if (transform.parent == null)
            return eventData.position;
        return eventData.position - (Vector2)transform.parent.position;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Event_PointerDown != null)
            Event_PointerDown(mRect, ToParentSpace(eventData));
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = ToParentSpace(eventData);
        mRect.anchoredPosition = pos;
        if (Event_Draging != null)
            Event_Draging(mRect, pos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Event_DragEnd != null)
            Event_DragEnd(mRect, ToParentSpace(eventData));
    }
}
