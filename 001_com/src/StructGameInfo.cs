/*
 * Holds one game's promotion entry for Unity serialization: its name, store links for several
 * stores, an id, the download button text, and the colors for the button, arrows, dots and close
 * button. These values come from private serialized fields edited in the Inspector. Read-only
 * properties expose the id, the button text, the colors and one store link.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StructGameInfo
{
    /// <summary>
    /// Returns only the Google Play link; the Apple, Amazon and Samsung links have no property
    /// here.
    /// </summary>
    public string StoerURL
    {
        get
        {
            return m_GooglePlayStoreLink;
        }
        
    }
    public int GameId
    {
        get
        {
            return m_GameId;
        }
    }
    public Color DownloadBtnColor
    {
        get
        {
            return m_DownloadBtnColor;
        }
    }
    public Color DownloadBtnTxtColor
    {
        get
        {
            return m_DownloadBtnTxtColor;
        }
    }
    public Color ArrowColor
    {
        get
        {
            return m_ArrowColor;
        }
    }
    public Color DotSelectedColor
    {
        get
        {
            return m_DotSelectedColor;
        }
    }
    public Color DotUnSelectedColor
    {
        get
        {
            return m_DotUnSelectedColor;
        }
    }
    public Color CloseBtnColor
    {
        get
        {
            return m_CloseBtnColor;
        }
    }
    public string DownloadBtnTxt
    {
        get
        {
            return m_DownloadBtnTxt;
        }
    }

    [UnityEngine.SerializeField] string m_GameName;
    [UnityEngine.SerializeField] string m_AppleStoreLink;
    [UnityEngine.SerializeField] string m_GooglePlayStoreLink;
    [UnityEngine.SerializeField] string m_AmazonStoreLink;
    [UnityEngine.SerializeField] string m_SamsungStoreLink; 
    [UnityEngine.SerializeField] int  m_GameId;
    [UnityEngine.SerializeField] string m_DownloadBtnTxt;
    [UnityEngine.SerializeField] Color  m_DownloadBtnColor;   
    [UnityEngine.SerializeField] Color  m_DownloadBtnTxtColor;
    [UnityEngine.SerializeField] Color m_ArrowColor;
    [UnityEngine.SerializeField] Color m_DotSelectedColor;
    [UnityEngine.SerializeField] Color m_DotUnSelectedColor;
    [UnityEngine.SerializeField] Color m_CloseBtnColor;

    /// <summary>
    /// These are public so code can assign them, but they are hidden from the Inspector, unlike the
    /// links and colors above.
    /// </summary>
    [HideInInspector]
    public Texture2D m_Image;
    [HideInInspector]
    public Texture2D m_Icon;
}
