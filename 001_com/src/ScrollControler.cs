using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal scroll view one child of its content at a time. A released drag or a call
/// to scrollToIndex slides the content until the chosen page sits at the left edge of the view,
/// then reports it through OnCenterIndex.
/// </summary>
public class ScrollControler : MonoBehaviour
{
    [SerializeField] protected ScrollRect SRect;
    [SerializeField] float m_snapSpeed = 10f;

    /// <summary>The page the content is on or sliding to.</summary>
    public int CurrentSelectedIndex { get; set; }
    /// <summary>False while a drag or a slide is going on.</summary>
    public bool bIsSnapOver { get; private set; } = true;
    public event Action<int> OnCenterIndex;

    /// <summary>The page nearest the view's edge, and the page the last slide ended on.</summary>
    protected int m_minObjNum, m_preObjNum;

    float m_pageWidth;
    int m_pageCount;
    bool m_isSnapping;
    float m_targetX;

    public virtual void Start()
    {
        Setup();
    }

    public virtual void Update()
    {
        if (!m_isSnapping) return;
        var content = SRect.content;
        var pos = content.anchoredPosition;
        var x = Mathf.Lerp(pos.x, m_targetX, Mathf.Clamp01(Time.unscaledDeltaTime * m_snapSpeed));
        if (Mathf.Abs(x - m_targetX) < 0.5f) x = m_targetX;
        content.anchoredPosition = new Vector2(x, pos.y);
        if (x == m_targetX)
        {
            m_isSnapping = false;
            bIsSnapOver = true;
            OnCenterIndex?.Invoke(CurrentSelectedIndex);
        }
    }

    /// <summary>Measures the pages: one per child of the content, as wide as the first one.</summary>
    public void Setup()
    {
        var content = SRect.content;
        m_pageCount = content.childCount;
        m_pageWidth = 0;
        if (m_pageCount == 0) return;
        var first = content.GetChild(0) as RectTransform;
        if (first != null) m_pageWidth = first.rect.width;
        var layout = content.GetComponent<HorizontalLayoutGroup>();
        if (layout) m_pageWidth += layout.spacing;
    }

    public void scrollToIndex(int index)
    {
        if (m_pageCount == 0) Setup();
        snapTo(index);
    }

    protected void StartDrag()
    {
        m_isSnapping = false;
        bIsSnapOver = false;
        m_preObjNum = CurrentSelectedIndex;
    }

    /// <summary>Works out which page is nearest the view's edge now.</summary>
    protected void EndDrag()
    {
        if (m_pageWidth <= 0) return;
        m_minObjNum = clamp(Mathf.RoundToInt(-SRect.content.anchoredPosition.x / m_pageWidth));
    }

    protected void Reset()
    {
        m_preObjNum = CurrentSelectedIndex;
        m_minObjNum = CurrentSelectedIndex;
    }

    /// <summary>
    /// With findMin the nearest page wins. Otherwise the content goes one page from where the last
    /// slide ended: back when it was moving left (towards the start), forward when not.
    /// </summary>
    protected void OnDragRelased(bool moveLeft, bool findMin, bool fromDrag = true)
    {
        SRect.velocity = Vector2.zero;
        var index = findMin ? m_minObjNum : m_preObjNum + (moveLeft ? -1 : 1);
        snapTo(index);
        m_preObjNum = CurrentSelectedIndex;
    }

    void snapTo(int index)
    {
        CurrentSelectedIndex = clamp(index);
        m_targetX = -CurrentSelectedIndex * m_pageWidth;
        m_isSnapping = true;
        bIsSnapOver = false;
    }

    int clamp(int index) => m_pageCount == 0 ? 0 : Mathf.Clamp(index, 0, m_pageCount - 1);
}

/// <summary>Which way the more-games popup is laid out.</summary>
public enum ORIENTATION { PORTRAIT, LANDSCAPE }

/// <summary>How the more-games popup picks thumbnails (see RGMoreGameConfig).</summary>
public enum MOREGAMES_THUMBNAIL_LOGIC { }
