/*
 * A Unity asset holding the list of game entries, with an inspector context-menu command that
 * writes the asset's serializable fields as JSON to a fixed text file under the resources folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GameInfoSo : ScriptableObject
{
    public List<StructGameInfo> GameInfoList = new List<StructGameInfo>();

    String AssetPath = "Assets/Resources/WelvinorGamesData/game_variable_api_files/cdn_files/MoreGames";
    
    [ContextMenu("Save to Json")]
    void SaveJson()
    {
        String savepath = AssetPath + "/MoreGameInfo.txt";
        // JsonUtility includes public and [SerializeField] fields only, so the private AssetPath
        // is left out and the output holds just the entry list.
        string jsonstr = JsonUtility.ToJson(this);

        // FileMode.Create overwrites any existing file, and the target folder must already exist
        // or the stream constructor throws.
        using (FileStream fs = new FileStream(savepath, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.Write(jsonstr);
            }
        }
    }
}
