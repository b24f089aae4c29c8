// The start: does the engine's part for the game's code. It holds the build list, opens a scene
// and turns typed commands (a player's finger and eyes) into frames, taps, keys and printed screens.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public static readonly string[] BuildList =
    {
        "LoadingScene", "StartScene", "SelectScene", "Game_GreenMountain", "Game_SnowMountain", "Game_Volcano", "TestScene"
    };

    /// <summary>Opens the scene (scene 0 when null) with a fresh engine state.</summary>
    public static void Start(string scene)
    {
        PlayerLoop.Reset();
        PlayerLoop.buildList.Clear();
        PlayerLoop.buildList.AddRange(BuildList);
        PlayerLoop.LoadScene(scene ?? BuildList[0]);
    }

    /// <summary>Carries out one typed command; returns what it prints (screen) or an empty string.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                PlayerLoop.RunSeconds(Number(arg));
                break;
            case "frames":
                PlayerLoop.RunFrames(int.Parse(arg));
                break;
            case "tap":
                return Tap(arg);
            case "press":
                int cut = arg.LastIndexOf(' ');
                GameObject pressed = GameObject.Find(arg.Substring(0, cut));
                if (pressed == null)
                {
                    return "no active object at " + arg.Substring(0, cut) + "\n";
                }
                UICamera.hoveredObject = pressed;
                PlayerLoop.SendMessage(pressed, "OnPress", arg.Substring(cut + 1) == "down");
                PlayerLoop.Step();
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                PlayerLoop.Step();
                break;
            case "joystick":
                if (arg == "release")
                {
                    Joystick.HostRelease();
                }
                else
                {
                    string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Joystick.HostMove(Number(xy[0]), Number(xy[1]));
                    Input.Tap(Vector2.zero);
                }
                PlayerLoop.Step();
                break;
            case "tilt":
                string[] xyz = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Input.acceleration = new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
                PlayerLoop.Step();
                break;
            case "focus":
                PlayerLoop.SendToAll("OnApplicationFocus", arg == "true");
                PlayerLoop.Step();
                break;
            case "screen":
                return Screen();
            case "quit":
                Application.Quit();
                break;
            default:
                return "unknown command: " + line + "\n";
        }
        return "";
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>An object whose collider is off takes no tap, as NGUI's camera finds no collider to hit.</summary>
    private static string Tap(string path)
    {
        GameObject target = GameObject.Find(path);
        Collider collider = target != null ? target.GetComponent<Collider>() : null;
        if (collider != null && !collider.enabled)
        {
            PlayerLoop.Step();
            return "collider off at " + path + "\n";
        }
        if (target != null)
        {
            UICamera.hoveredObject = target;
            PlayerLoop.SendMessage(target, "OnClick");
        }
        else
        {
            GUI.Press(path);
        }
        Input.Tap(Vector2.zero);
        PlayerLoop.Step();
        return "";
    }

    /// <summary>The scene's name, each active UILabel's text and UISprite's sprite by hierarchy, and what OnGUI drew.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
        foreach (GameObject root in GameObject.FindObjectsOfTypeIncludingAssets(typeof(GameObject)).Cast<GameObject>()
            .Where(o => o.transform.parent == null && o.activeInHierarchy))
        {
            Print(root.transform, 0, sb);
        }
        foreach (string drawn in GUI.drawn)
        {
            sb.Append("gui: ").Append(drawn).Append('\n');
        }
        return sb.ToString();
    }

    private static bool HasWidgets(Transform t)
    {
        return t.gameObject.activeInHierarchy && (t.GetComponent<UILabel>() != null || t.GetComponent<UISprite>() != null
            || Enumerable.Range(0, t.childCount).Any(i => HasWidgets(t.GetChild(i))));
    }

    private static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!HasWidgets(t))
        {
            return;
        }
        sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        if (label != null)
        {
            sb.Append(" \"").Append(label.text).Append('"');
        }
        if (sprite != null)
        {
            sb.Append(" [").Append(sprite.spriteName).Append(']');
        }
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, sb);
        }
    }
}
