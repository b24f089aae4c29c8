using System;
using System.IO;
using System.Linq;
using System.Reflection;
using QuavaVan;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program for each test: a new save folder, the game's static state as
/// at launch, and the host opening a scene.
/// </summary>
public static class Fresh
{
    public static string SaveFolder { get; private set; }

    /// <summary>Starts the program on the scene (scene 0 when null) with a new, empty save folder.</summary>
    public static void Start(string scene = null)
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "wingsuit-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
        Restart(scene);
    }

    /// <summary>Starts the program again on the same save folder, as a second run.</summary>
    public static void Restart(string scene = null)
    {
        ResetStatics();
        Host.Start(scene);
    }

    /// <summary>From the loading scene to the main menu.</summary>
    public static void ToMainMenu()
    {
        Start();
        Run("wait 6");
    }

    public static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Execute));
    }

    private static void ResetStatics()
    {
        MSingleton<PlayerData>.Destroy();
        MSingleton<PlayerSelectedInfo>.Destroy();
        MSingleton<ContextManager>.Destroy();
        MSingleton<UIManager>.Destroy();
        MSingleton<SceneSwitcher>.Destroy();
        MSingleton<FlurryAnalysis>.Destroy();
        MSingleton<SpecialSell>.Destroy();
        foreach (Type type in typeof(PlayerData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly || f.FieldType.IsArray || f.Name.EndsWith("_State"))
                {
                    continue;
                }
                if (f.FieldType == typeof(bool) || (!f.FieldType.IsValueType && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                {
                    f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
                }
            }
        }
    }
}
