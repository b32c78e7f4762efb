/*
 * Adds drag handling to a scroll controller so it can tell when a horizontal swipe has finished
 * and which way it went, then reports that through OnDragRelased. If m_findMin is off, or the
 * release velocity is under 5, the release is reported at once. Otherwise OnValueChange keeps
 * sampling velocity while the content coasts, and reports once the change between two samples
 * drops below DiffX. m_isDragEnd marks the coasting phase, and _preValue holds the previous
 * velocity sample; both are cleared after each report.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SnapControll : ScrollControler , IBeginDragHandler, IEndDragHandler
{
    public bool m_findMin = false;
    public float DiffX = 2;
    Vector2 _preValue = Vector2.zero;

    private bool m_isMoveLeft;
    private   bool m_isDragEnd;

    public override void Start()
    {
        base.Start();
        SRect.onValueChanged.AddListener(OnValueChange);
    }
    public override void Update()
    {
        base.Update();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_isDragEnd = false;
        StartDrag();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_isDragEnd = true;
        if ((m_findMin == false) || Mathf.Abs(SRect.velocity.x) < 5)
        {
            ToCheckSwipCondition();
            EndDrag();
            OnDragRelased(m_isMoveLeft, m_findMin);
            _preValue = Vector2.zero;
            m_isDragEnd = false;
        }

    }

    public void ScrollToNext(bool bMoveLeft)
    {
        m_isDragEnd = true;
        if ((m_findMin == false) || Mathf.Abs(SRect.velocity.x) < 5)
        {
            ToCheckSwipCondition();
            EndDrag();
            // Unlike a real drag end, a programmatic step calls Reset and passes its own direction
            // to OnDragRelased, so the earlier velocity check only gates it.
            Reset();
            OnDragRelased(bMoveLeft, m_findMin, false);
            _preValue = Vector2.zero;
            m_isDragEnd = false;
        }
    }

    void OnValueChange(Vector2 _vec)
    {
        if ((m_findMin) && (m_isDragEnd == true))
        {
            ToCheckSwipCondition();
            // _preValue starts at zero, so the first coasting sample ends the snap only if its
            // velocity is already under DiffX; for example, velocity 30 is stored, and the next
            // sample at 29 ends it with DiffX 2.
            if (Mathf.Abs(SRect.velocity.x - _preValue.x) < DiffX)
            {
                EndDrag();
                OnDragRelased(m_isMoveLeft, m_findMin);
                _preValue = Vector2.zero;
                m_isDragEnd = false;
            }
            else
            {
                _preValue = SRect.velocity;
            }
        }
    }
   

    private void ToCheckSwipCondition()
    {
        // A positive x velocity counts as moving left; zero or negative counts as right.
        if (SRect.velocity.x > 0)
        {
            m_isMoveLeft = true;
        }
        else
        {
            m_isMoveLeft = false;
        }
    }

    public void ForceOnDrag()
    {
        m_minObjNum = 1;
        m_preObjNum = m_minObjNum;
    }
}
