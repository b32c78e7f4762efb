using System;
using com.beltelor.ObroVia.welvinor;
using UnityEngine;

/// <summary>
/// The partner's more-games popup. showMoreGames puts up the popup canvas on the game after the
/// last one shown; the popup's close button tells onCloseClicked, every close tells
/// OnMoreGameClose.
/// </summary>
public class RGMoreGameManger : WelvinorMoreGamesManager
{
    const string LAST_SHOWN_KEY = "RGMoreGameManger_lastShownIndex";

    public static RGMoreGameManger Instance { get; private set; }
    public static Action OnMoreGameClose;

    [SerializeField] MoreGameScreen m_MoreGameScreenPrefab;
    public GameInfoSo m_MoreGameInfo;
    /// <summary>Hidden while the popup is up, since the popup has its own camera.</summary>
    public Camera m_ObjUICamera;
    public ORIENTATION m_MoreGamesOrientation = ORIENTATION.LANDSCAPE;
    public bool bIsMoreGamePopupOn;

    public override Action onCloseClicked { get; set; }

    MoreGameScreen m_screen;

    public override void init()
    {
        Instance = this;
    }

    public override void showMoreGames()
    {
        if (Instance != this) init();
        if (bIsMoreGamePopupOn) return;
        var count = m_MoreGameInfo != null ? m_MoreGameInfo.GameInfoList.Count : 0;
        var next = count == 0 ? 0 : (PlayerPrefs.GetInt(LAST_SHOWN_KEY, -1) + 1) % count;

        bIsMoreGamePopupOn = true;
        if (m_ObjUICamera != null) m_ObjUICamera.gameObject.SetActive(false);
        m_screen = Instantiate(m_MoreGameScreenPrefab);
        m_screen.ShowMoreGames(next);
        SetMoreGameShown(next);
    }

    public void SetMoreGameShown(int index)
    {
        PlayerPrefs.SetInt(LAST_SHOWN_KEY, index);
        PlayerPrefs.Save();
    }

    public void DestroyCanvas()
    {
        if (m_screen != null) Destroy(m_screen.gameObject);
        m_screen = null;
    }
}
