/*
 * Holds one coin-and-score record for the whole run: the first controller to wake becomes
 * Instance, survives scene loads and replaces its defaults with the saved file if there is one;
 * each later copy destroys its own object.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveGameData
{
    public int Coin;
    public int Score;
}

/// <summary>
/// Keeps SaveGameData as JSON in a file under Application.persistentDataPath, read back in Awake.
/// </summary>
[DisallowMultipleComponent]
public class SaveGameController : MonoBehaviour
{
    public static SaveGameController Instance;

    public SaveGameData SaveGameData = new SaveGameData();

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "savegame.json"); }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            // Destroy only takes effect later in the frame, so without this return the copy being
            // removed would still read the file.
            return;
        }

        if (File.Exists(SavePath))
        {
            SaveGameData = JsonUtility.FromJson<SaveGameData>(File.ReadAllText(SavePath));
        }
    }

    public void SaveGame()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonUtility.ToJson(SaveGameData));
    }
}
