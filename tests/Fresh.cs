using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the player: an empty scene, a new clock, no singletons and
/// an empty persistent data folder.
/// </summary>
public abstract class Fresh
{
    protected const float Frame = 1 / 16f;

    protected Fresh()
    {
        Engine.Reset();
        GameController.Instance = null;
        SaveGameController.Instance = null;
        AudioController.Instance = null;
        MapSetter.Instance = null;
        EnemyGenerator.Instance = null;
        AdController.Instance = null;
        AssetController.Instance = null;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.isEditor = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Screen.width = 1920;
        Screen.height = 1080;
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.RunFrame(Frame);
        }
    }

    /// <summary>
    /// Debug looks for the DebugFile once, at its first use in a run; this makes that first use
    /// happen now, after the scene is loaded.
    /// </summary>
    protected static void FirstUseOfDebug()
    {
        typeof(Debug).TypeInitializer.Invoke(null, null);
    }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return (T)field.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
