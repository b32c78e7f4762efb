/*
 * Makes a finite row of children behave like an endless strip. The container's x offset is
 * tracked, and once it drifts more than one stride away, end children are recycled to the other
 * side and the container is shifted back. OnBeginDrag must run first to seed the drag positions.
 * OnDrag then accumulates movement into contentPos and recycles on every step. OnEndDrag clears
 * the drag flag. After that, OnValueChange recycles during the scroll rect's own movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class LoopScript 
{
    [SerializeField]
    private float AncherPosX;
    public int _objSize;
    private ScrollRect Srect;
    private Transform m_container;
    private bool m_isDrag ;
    private Vector2 contentPos;
    private Vector2 ContentDiff ;
    private Vector2 ContentPrePos ;

    private RectTransform m_containerRect;
    public LoopScript( ScrollRect _sRect, Transform _container )
    {
        Srect = _sRect;
        m_container =_container;
        m_containerRect = m_container.gameObject.GetComponent<RectTransform>();
    }
    public void SetObjeItemSize(Transform _trans)
    {
        if(_trans.childCount > 0)
        {
            GameObject objectItem = _trans.GetChild(0).gameObject;
            // The stride is the layout spacing plus the first child's minimum width, e.g. 10 + 175
            // = 185. The container needs a HorizontalLayoutGroup and the first child a
            // LayoutElement; otherwise GetComponent yields null and this line throws.
            _objSize =(int) _trans.gameObject.GetComponent<HorizontalLayoutGroup>().spacing +(int)objectItem.GetComponent<LayoutElement>().minWidth;
        }
    }
    public void OnValueChange()
    {
        if(!m_isDrag) //스냅중
        {
           AncherPosX = m_containerRect.anchoredPosition.x;
           // Value changes are ignored while a drag is in progress, because OnDrag already
           // recycles on each step.
           ObjReposition();
        }
        
    }
    public void OnBeginDrag( PointerEventData eventData = null )
    {
        // Both are seeded from the same position so the first OnDrag delta is measured from where
        // the drag began.
        contentPos = m_containerRect.anchoredPosition;
        ContentPrePos = m_containerRect.anchoredPosition;
    }
    public void OnDrag( PointerEventData eventData = null )
    {
        m_isDrag = true;
        // The delta since the previous drag event is added to contentPos and written back, so
        // recycle shifts that ObjReposition stores in contentPos carry into later drag steps.
        ContentDiff = m_containerRect.anchoredPosition - ContentPrePos;
        ContentPrePos = m_containerRect.anchoredPosition;
        contentPos += ContentDiff;
        m_containerRect.anchoredPosition = contentPos;
        AncherPosX = m_containerRect.anchoredPosition.x;

        ObjReposition();
    }

    public void OnEndDrag( PointerEventData eventData = null)
    {
        m_isDrag = false;
        AncherPosX = m_containerRect.anchoredPosition.x;
        ObjReposition();
    }

    private void ObjReposition()
    {
        if (AncherPosX > 0)
        {
            // Cast to int truncates toward zero, e.g. 400 / 185 = 2.16 gives 2 strides.
            int iMoveCout = (int)Mathf.Abs(AncherPosX / _objSize);
            int len = m_container.childCount;
            // At least two whole strides of offset are needed, and fewer than childCount - 2. Only
            // count - 1 children move, which leaves one stride of slack.
            if (iMoveCout < len - 2 && iMoveCout > 1)
            {
                for (int i = 0; i < iMoveCout - 1; i++)
                {
                    m_container.GetChild(len - 1).gameObject.transform.SetAsFirstSibling();
                }
                // contentPos is updated together with the anchored position so a drag in progress
                // continues from the shifted location, and y is forced to 0.
                contentPos =new Vector2(m_containerRect.anchoredPosition.x - (_objSize * (iMoveCout - 1)) ,0);
                m_containerRect.anchoredPosition = contentPos;
                // The canvas is rebuilt at once so the new sibling order is laid out before the
                // next position read.
                Canvas.ForceUpdateCanvases();

            }


        }
        else if (AncherPosX < 0)
        {
            int iMoveCout = (int)Mathf.Abs(AncherPosX / _objSize);
            int len = m_container.childCount;
            if (iMoveCout < len - 2 && iMoveCout > 1)
            {
                for (int i = 0; i < iMoveCout - 1; i++)
                {
                    m_container.GetChild(0).gameObject.transform.SetAsLastSibling();
                }
                contentPos = new Vector2(m_containerRect.anchoredPosition.x + (_objSize * (iMoveCout - 1)) ,0);
                m_containerRect.anchoredPosition = contentPos;
                Canvas.ForceUpdateCanvases();
            }
        }
    }
}
