/*
 * Stands in for UnityEngine.Debug for code in the global namespace, because name lookup finds this
 * class before the imported one. Routes Log, LogWarning and LogError to a DebugFile with the
 * matching log type.
 */
using UnityEngine;

public static class Debug
{
    /// <summary>
    /// Looked up once, when the class is initialized; if no DebugFile exists in the scene at that
    /// moment, every call here does nothing.
    /// </summary>
    static DebugFile _debugFile = Object.FindObjectOfType<DebugFile>();

    public static void Log(object message)
    {
        // Outside play mode, messages are discarded.
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.Log);
        }
    }

    public static void Log(object message, Object context)
    {
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.Log);
        }
    }

    public static void LogWarning(object message)
    {
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.LogWarning);
        }
    }

    public static void LogWarning(object message, Object context)
    {
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.LogWarning);
        }
    }

    public static void LogError(object message)
    {
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.LogError);
        }
    }

    public static void LogError(object message, Object context)
    {
        if (_debugFile != null && Application.isPlaying)
        {
            _debugFile.Log(message, DebugFile.LogType.LogError);
        }
    }
}
