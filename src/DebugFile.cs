using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Receives the project's Debug calls: appends each to a log file under
/// Application.persistentDataPath and hands it to the enabled DebugScreen in the scene, if any.
/// </summary>
[DisallowMultipleComponent]
public class DebugFile : MonoBehaviour
{
    public enum LogType
    {
        Log,
        LogWarning,
        LogError
    }

    public void Log(object message, LogType type)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "debug.log"),
            "[" + type + "] " + message + Environment.NewLine);

        DebugScreen debugScreen = FindObjectOfType<DebugScreen>();
        if (debugScreen == null || !debugScreen.enabled)
        {
            return;
        }

        if (type == LogType.Log)
        {
            debugScreen.Log(message);
        }
        else if (type == LogType.LogWarning)
        {
            debugScreen.LogWarning(message);
        }
        else
        {
            debugScreen.LogError(message);
        }
    }
}
