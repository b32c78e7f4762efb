/*
 * A Unity asset holding the thumbnail logic and the launch session count setting for more-games.
 * Its context-menu command writes these fields as JSON to MoreGameConfig.txt, in the same folder
 * GameInfoSo uses.
 */
using System;
using UnityEngine;
using System.IO;

[System.Serializable]
public class RGMoreGameConfig : ScriptableObject 
{
    [SerializeField]
    public MOREGAMES_THUMBNAIL_LOGIC m_ThumbnailLogic;

    [SerializeField]
    public int m_MoreGameOnLaunchSessionCnt;

    String AssetPath = "Assets/Resources/WelvinorGamesData/game_variable_api_files/cdn_files/MoreGames";
    
    [ContextMenu("Save to Json")]
    void SaveJson()
    {
       String savepath = AssetPath + "/MoreGameConfig.txt";
        // The private AssetPath is not serialized, so the JSON holds only the two marked fields.
        string jsonstr = JsonUtility.ToJson(this);

        // The file is overwritten if it exists, and the method throws if the folder is absent.
        using (FileStream fs = new FileStream(savepath, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.Write(jsonstr);
            }
        }
    }
}
