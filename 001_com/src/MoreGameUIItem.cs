/*
 * One carousel card. Init stores an entry, shows its image at native size and styles the download
 * button's colors and label. Either button opens the entry's store URL, so Init must run before a
 * click. The listeners themselves are attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGameUIItem : MonoBehaviour
{
	[SerializeField]
	private RawImage _image;

	[SerializeField]
	private Button _openURLBtn;

	[SerializeField]
	private Button _downloadBtn;

	StructGameInfo m_GameInfo;

	void Start()
	{
		_openURLBtn.onClick.AddListener(() => {
			OnOpenURLClick();
			});

		_downloadBtn.onClick.AddListener(() => {
			OnOpenURLClick();
		});
    }

    public void Init( StructGameInfo _info, RectTransform rect )
    {
        m_GameInfo = _info;
        SetData( rect );
    }
    void SetData( RectTransform rect )
    {
        _image.texture = m_GameInfo.m_Image;
        _image.SetNativeSize();

        // ColorBlock is a struct, so a copy is edited and assigned back. All four states get the
        // same color, so the button does not change tint on press or hover.
        ColorBlock dummyBlock = _downloadBtn.colors;
        dummyBlock.normalColor = m_GameInfo.DownloadBtnColor;            
        dummyBlock.disabledColor = m_GameInfo.DownloadBtnColor;
        dummyBlock.pressedColor = m_GameInfo.DownloadBtnColor;
        dummyBlock.highlightedColor = m_GameInfo.DownloadBtnColor;

        _downloadBtn.colors = dummyBlock;

        Text downLoadText = _downloadBtn.GetComponentInChildren<Text>();
        downLoadText.text = m_GameInfo.DownloadBtnTxt;
        downLoadText.color = m_GameInfo.DownloadBtnTxtColor;

        if(RGMoreGameManger.Instance.m_MoreGamesOrientation == ORIENTATION.LANDSCAPE)
        {
            // In landscape the content is shifted by half the gap between 1536 and the viewport
            // height. For example, a 1036 viewport gives 250: the image moves up 250 and the
            // button up 500.
            float offsetToShift = (1536 - rect.rect.size.y) / 2;
            _image.transform.localPosition = new Vector3(0, offsetToShift, 1);
            Vector3 vPos = _downloadBtn.transform.localPosition;
            _downloadBtn.transform.localPosition = new Vector3(vPos.x, vPos.y + (offsetToShift*2), vPos.z);
        }

    }
	void OnOpenURLClick()
	{
         Application.OpenURL(m_GameInfo.StoerURL);
    }
}
