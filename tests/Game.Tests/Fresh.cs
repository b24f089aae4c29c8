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

    /// <summary>Runs the commands with the game's log caught; returns what they print and the log.</summary>
    public static string Logged(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            return Run(commands) + log;
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    /// <summary>From the main menu into the level as the character select's GO does; returns once the scene is loaded.</summary>
    public static GameSceneManager Enter(string level, params string[] guidesDone)
    {
        foreach (string guide in guidesDone)
        {
            PlayerPrefs.SetInt(guide, 1);
        }
        string terrain = level.Split('_')[0];
        PlayerData.Instance.AddLevel(level, 0);
        PlayerData.Instance.AddTerrain(terrain, 0);
        PlayerData.Instance.usedLevel = level;
        PlayerData.Instance.usedTerrain = terrain;
        MSingleton<SceneSwitcher>.Instance.ChangeScene((SceneEnum)Enum.Parse(typeof(SceneEnum), "Game_" + terrain));
        Run("wait 2");
        return GameObject.Find("GameSceneManager").GetComponent<GameSceneManager>();
    }

    /// <summary>From a new save into the level, until the HUD runs.</summary>
    public static GameSceneManager Fly(string level, params string[] guidesDone)
    {
        ToMainMenu();
        GameSceneManager gsm = Enter(level, guidesDone);
        for (int i = 0; i < 40 && !(MSingleton<ContextManager>.Instance.PeekOrNull() is GameHUDContext); i++)
        {
            Run("wait 0.5");
        }
        Run("frames 2");
        return gsm;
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
