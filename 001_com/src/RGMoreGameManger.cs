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
    const string SESSION_COUNT_KEY = "RGMoreGameManger_sessionCount";

    public static RGMoreGameManger Instance { get; private set; }
    public static Action OnMoreGameClose;
    /// <summary>Called once init has run, so the popup and its preview can be used.</summary>
    public static Action OnInitilise;

    [SerializeField] MoreGameScreen m_MoreGameScreenPrefab;
    [SerializeField] RGMoreGameConfig m_MoreGameConfig;
    public GameInfoSo m_MoreGameInfo;
    /// <summary>Hidden while the popup is up, since the popup has its own camera.</summary>
    public Camera m_ObjUICamera;
    public ORIENTATION m_MoreGamesOrientation = ORIENTATION.LANDSCAPE;
    public bool bIsMoreGamePopupOn;

    public override Action onCloseClicked { get; set; }

    MoreGameScreen m_screen;

    /// <summary>Counts this session for ShowMoreGamesOnLaunch.</summary>
    public override void init()
    {
        Instance = this;
        PlayerPrefs.SetInt(SESSION_COUNT_KEY, PlayerPrefs.GetInt(SESSION_COUNT_KEY, 0) + 1);
        PlayerPrefs.Save();
        OnInitilise?.Invoke();
    }

    public void ShowMoreGames() => showMoreGames();

    /// <summary>Shows the popup at start once the player has had the configured number of sessions.</summary>
    public void ShowMoreGamesOnLaunch()
    {
        if (m_MoreGameConfig == null) return;
        if (PlayerPrefs.GetInt(SESSION_COUNT_KEY, 0) >= m_MoreGameConfig.m_MoreGameOnLaunchSessionCnt)
            showMoreGames();
    }

    /// <summary>The picture of the game the popup will show next; null when there are no games.</summary>
    public Texture2D GetMoreGamePreviewImage()
    {
        var count = m_MoreGameInfo != null ? m_MoreGameInfo.GameInfoList.Count : 0;
        return count == 0 ? null : m_MoreGameInfo.GameInfoList[nextIndex(count)].m_Image;
    }

    static int nextIndex(int count) => (PlayerPrefs.GetInt(LAST_SHOWN_KEY, -1) + 1) % count;

    public override void showMoreGames()
    {
        if (Instance != this) init();
        if (bIsMoreGamePopupOn) return;
        var count = m_MoreGameInfo != null ? m_MoreGameInfo.GameInfoList.Count : 0;
        var next = count == 0 ? 0 : nextIndex(count);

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
