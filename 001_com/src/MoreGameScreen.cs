/*
 * Runs the more-games popup as a carousel. ShowMoreGames builds one item and one dot toggle per
 * entry from RGMoreGameManger's data, sets up the scroll controller, and snaps to the requested
 * index. While the screen is enabled, the snap controller's centre-index events move the selected
 * dot and recolor the arrows, close button and dots from the centred entry. The close button and
 * the Escape key share one close path. That path restores the UI camera, clears the popup flag,
 * hides the canvas, raises the static close event and asks the manager to destroy the canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoreGameScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject m_MoreGameCanvas;

	[SerializeField]
	private Button m_btnClose;

	[SerializeField]
	private Button m_btnLeft;

	[SerializeField]
	private Button m_btnRight;

	[SerializeField]
	private GameObject m_objMoreGaMePrefab;

	[SerializeField]
	private GameObject m_ToggleObj;

	[SerializeField]
	private Transform m_ScrollViewParent;

	[SerializeField]
	private Transform m_dotTrasform;

	[SerializeField]
	private Transform m_ScrollView;

    [SerializeField]
    private SnapControll m_snapCont;

    [SerializeField]
    private RectTransform m_viewPort;

    public ScrollControler m_ScrollController;

	private GameInfoSo m_MoreGameInfo;

	int m_preToggleIndex = 0;

    bool bSnapFirstTime = true;

    // Use this for initialization
    void Start()
    {
		// Only the close button also invokes onCloseClicked after the shared close steps; Escape
		// skips it.
		m_btnClose.onClick.AddListener(() =>
			{
				OnCloseBtnClick();
				RGMoreGameManger.Instance.onCloseClicked?.Invoke();
            });

        m_btnLeft.onClick.AddListener(() => {
            ScrollToNext(true);
        });

        m_btnRight.onClick.AddListener(() => {
            ScrollToNext(false);
        });       
    }

    private void OnEnable()
    {
        // Subscribe and unsubscribe are paired so a disabled screen receives no centre-index
        // events.
        m_snapCont.OnCenterIndex += OnCenterIndex;
    }

    private void OnDisable()
    {
        m_snapCont.OnCenterIndex -= OnCenterIndex;
    }

    public void ShowMoreGames( int index )
    {
        Init();
        m_ScrollController.Setup();
        m_ScrollController.CurrentSelectedIndex = index;
        if (bSnapFirstTime)
        {
            // The first show defers the snap by 0.1 s through Invoke, which looks the method up by
            // its string name, so renaming Snap breaks this call without a compile error.
            Invoke("Snap", 0.1f);
            bSnapFirstTime = false;
            return;
        }
        Snap();
    }

    void Snap()
    {
        m_ScrollController.scrollToIndex(m_ScrollController.CurrentSelectedIndex);
    }

	public void Init()
	{
        m_MoreGameInfo = RGMoreGameManger.Instance.m_MoreGameInfo;
		if (m_MoreGameInfo != null) 
		{
			// The childCount == 0 check makes repeated ShowMoreGames calls reuse the existing
			// items and dots instead of duplicating them.
			if (m_MoreGameInfo.GameInfoList != null && m_MoreGameInfo.GameInfoList.Count > 0 && m_ScrollViewParent.childCount == 0) {
				
				for (int i = 0; i < m_MoreGameInfo.GameInfoList.Count; i++) {
					GameObject MoreGameItem = Instantiate (m_objMoreGaMePrefab);
                    MoreGameItem.GetComponent<MoreGameUIItem>().Init(m_MoreGameInfo.GameInfoList[i], m_viewPort);
					// Assigning transform.parent keeps world transform values, so the local scale
					// is reset to one afterwards.
					MoreGameItem.transform.parent = m_ScrollViewParent;
                    MoreGameItem.transform.localScale = Vector3.one;
				}

				// Dots are only made for two or more entries. With one entry the toggle list stays
				// empty and the arrows are hidden below.
				if (m_MoreGameInfo.GameInfoList.Count > 1) {
					for (int i = 0; i < m_MoreGameInfo.GameInfoList.Count; i++) {
						SetDot ();
					}
				}

                // The first dot starts on, which matches m_preToggleIndex starting at 0.
                if (m_toggleList.Count > 0)
                    m_toggleList[0].isOn = true;

			} else if (Debug.isDebugBuild) {
				Debug.Log ("More games m_MoreGameInfo is empty");
			}
		}

        if(m_MoreGameInfo != null && m_MoreGameInfo.GameInfoList != null && m_MoreGameInfo.GameInfoList.Count == 1)
        {
            m_btnLeft.gameObject.SetActive(false);
            m_btnRight.gameObject.SetActive(false);
        }
    }

	List<Toggle> m_toggleList = new List<Toggle>();

	private void SetDot()
	{
		GameObject dotObj = Instantiate (m_ToggleObj);
		dotObj.SetActive (true);
        dotObj.transform.SetParent(m_dotTrasform, false);

		Toggle tg = dotObj.GetComponent<Toggle> ();
		if (tg != null) {
			tg.isOn = false;
			m_toggleList.Add (tg);
		}

	}

	private void OnCenterIndex( int index )
	{
		if (m_toggleList.Count > 0) 
		{
			// The index must lie within the toggle list, so it assumes one dot per entry in the
			// same order. The previous dot is switched off only when the index changed.
			m_toggleList [index].isOn = true;
				if (m_preToggleIndex != index)
				m_toggleList [m_preToggleIndex].isOn = false; 
				m_preToggleIndex = index;
		}
		// This runs even when there are no dots, and it reads GameInfoList[index], so
		// m_MoreGameInfo must already be loaded by Init.
		ChangeArrowAndDotColor (index);
	}

	private void ScrollToNext( bool bLeftMove )
	{
		// Arrow presses are ignored until the previous snap finishes, but the current index is
		// still reported to the manager.
		if (m_snapCont.bIsSnapOver) {
			m_snapCont.ScrollToNext (bLeftMove);
		}
        RGMoreGameManger.Instance.SetMoreGameShown(m_snapCont.CurrentSelectedIndex);
    }

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnCloseBtnClick ();
		}
	}

	private void OnCloseBtnClick()
	{
		if(RGMoreGameManger.Instance.m_ObjUICamera != null)
        {
            RGMoreGameManger.Instance.m_ObjUICamera.gameObject.SetActive(true);
        }        
        RGMoreGameManger.Instance.bIsMoreGamePopupOn = false;
		m_MoreGameCanvas.SetActive (false);

        if(RGMoreGameManger.OnMoreGameClose != null)
            RGMoreGameManger.OnMoreGameClose();

        // The canvas is destroyed last, after the close event, so listeners run while this screen
        // still exists.
        RGMoreGameManger.Instance.DestroyCanvas();

    }

	void SetButtonColor( Button bt, Color new_color )
	{
		bt.targetGraphic.color = new_color;
	}

	void ChangeArrowAndDotColor( int index )
	{
		StructGameInfo info = m_MoreGameInfo.GameInfoList [index];
		SetButtonColor (m_btnLeft, info.ArrowColor);
		SetButtonColor (m_btnRight, info.ArrowColor);
		SetButtonColor (m_btnClose, info.CloseBtnColor);

		for (int i = 0; i < m_toggleList.Count; i++) {
			Toggle tg = m_toggleList [i];
			// graphic is the toggle's checkmark and takes the selected color; targetGraphic is its
			// background and takes the unselected one.
			tg.graphic.color = info.DotSelectedColor;
			tg.targetGraphic.color = info.DotUnSelectedColor;
		}

	}

}
