/*
 * Relays scroll and drag events to a LoopScript that it creates in Start over the same scroll rect
 * and container. The relays are guarded by null checks, so events that arrive before Start are
 * dropped. The class also keeps its own copy of the recycling logic, driven by its AncherPosX
 * field. That logic moves children from one end of the row to the other and shifts the container
 * back by the same distance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InfinitScritp : MonoBehaviour
{
    [SerializeField] GameObject m_AgePerfab;
    [SerializeField] private ScrollRect SRect;
    [SerializeField] private SnapControll m_scontroler;
    [SerializeField] private Transform m_container;
    [SerializeField] LoopScript m_loop;
    private int m_initialIndex = 2;
    private float AncherPosX;
    /// <summary>
    /// Item stride in pixels, covering item width plus spacing; every offset-to-item calculation
    /// here and in the loop divides by it.
    /// </summary>
    private int _objSize = 185; // base object width
    private RectTransform m_containerRect;
    public float m_prePos;
    private bool m_isDrag;
    void Awake()
    {
    }

    void Start()
    {
        // Any serialized m_loop value is replaced with a fresh instance bound to this scroll rect
        // and container.
        m_loop = new LoopScript(SRect, m_container);
        m_containerRect = m_container.gameObject.GetComponent<RectTransform>();
        // The stride is set directly to the fixed 185 here instead of being measured from the
        // layout.
        m_loop._objSize = _objSize;
    }
    void Update()
    {
    }

    void OnValueChange()
    {
        if (m_loop != null)
            m_loop.OnValueChange();
    }

    //for SNap
    void ObjReposition()
    {
        if (AncherPosX > 0)
        {
                // The offset is truncated to whole item widths, e.g. AncherPosX 600 / 185 = 3.24
                // gives 3.
                int iMoveCout = (int)Mathf.Abs(AncherPosX / _objSize);
                int len = m_container.childCount;
                // With 8 children, a count of 3 passes (more than 1, fewer than 6). Two children
                // then move from the end to the front, and the container shifts left by 370 so the
                // visible items stay in place.
                if (iMoveCout < len - 2 && iMoveCout > 1)
               {
                    for (int i = 0; i < iMoveCout - 1; i++)
                    {
                        m_container.GetChild(len - 1).gameObject.transform.SetAsFirstSibling();
                    }
                    m_containerRect.anchoredPosition = new Vector2(m_containerRect.anchoredPosition.x - (_objSize * (iMoveCout - 1)), 0);
                    // While dragging, the stored previous position is moved along with the shift
                    // so the next drag delta does not include the jump.
                    if(m_isDrag)
                        m_prePos = m_containerRect.anchoredPosition.x;
                    Canvas.ForceUpdateCanvases();
             }          
        
            
        }
        else if (AncherPosX < 0)
        {
                int iMoveCout = (int)Mathf.Abs(AncherPosX / _objSize);
                int len = m_container.childCount;
                // The mirror case for a negative offset: first children move to the end, and the
                // container shifts right by the same amount.
                if (iMoveCout < len - 2 && iMoveCout > 1)
               {
                for (int i = 0; i < iMoveCout - 1; i++)
                {
                    m_container.GetChild(0).gameObject.transform.SetAsLastSibling();
                }
                m_containerRect.anchoredPosition = new Vector2(m_containerRect.anchoredPosition.x + (_objSize * (iMoveCout - 1)), 0);
                if(m_isDrag)
                    m_prePos = m_containerRect.anchoredPosition.x;
                Canvas.ForceUpdateCanvases();
            }
        }
        
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (m_loop != null)
            m_loop.OnBeginDrag(eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (m_loop != null)
            m_loop.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
       if (m_loop != null)
            m_loop.OnEndDrag(eventData); 
    }
}
