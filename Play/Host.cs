// The start: does the engine's part for the game's code. It holds the build list, opens a scene
// and turns typed commands (a player's finger and eyes) into frames, taps, keys and printed screens.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns each typed command into an engine call: Start resets PlayerLoop and opens a scene, and
/// Execute parses a command word and hands it to a helper or to PlayerLoop. Every input command
/// ends with PlayerLoop.Step, so one loop step runs before Execute returns.
/// </summary>
public static class Host
{
    /// <summary>
    /// Start copies this order into PlayerLoop.buildList and opens entry 0 when no scene is named.
    /// </summary>
    public static readonly string[] BuildList =
    {
        "LoadingScene", "StartScene", "SelectScene", "Game_GreenMountain", "Game_SnowMountain", "Game_Volcano", "TestScene"
    };

    /// <summary>Opens the scene (scene 0 when null) with a fresh engine state.</summary>
    public static void Start(string scene)
    {
        // Reset comes first and the list is cleared before AddRange, so calling Start again
        // neither keeps old state nor duplicates the build list.
        PlayerLoop.Reset();
        PlayerLoop.buildList.Clear();
        PlayerLoop.buildList.AddRange(BuildList);
        PlayerLoop.LoadScene(scene ?? BuildList[0]);
    }

    /// <summary>Carries out one typed command; returns what it prints (screen) or an empty string.</summary>
    public static string Execute(string line)
    {
        // The line splits into at most two parts, the command word and the rest, so "press
        // Panel/Button down" gives "press" and "Panel/Button down". The rest can keep leading
        // spaces, which is why it is trimmed below.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line prints nothing and runs no step.
        if (words.Length == 0)
        {
            return "";
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Seconds are a float in invariant form, so "wait 1.5" runs one and a half seconds
                // of play.
                PlayerLoop.RunSeconds(Number(arg));
                break;
            case "frames":
                PlayerLoop.RunFrames(int.Parse(arg));
                break;
            case "tap":
                return Tap(arg);
            case "press":
                // The last space splits the path from the state word, so a path may hold spaces.
                // "press A/B down" presses A/B with true, and any other word sends false.
                int cut = arg.LastIndexOf(' ');
                GameObject pressed = GameObject.Find(arg.Substring(0, cut));
                if (pressed == null)
                {
                    return "no active object at " + arg.Substring(0, cut) + "\n";
                }
                // Set before OnPress so that UICamera.hoveredObject names the pressed object while
                // the message runs.
                UICamera.hoveredObject = pressed;
                PlayerLoop.SendMessage(pressed, "OnPress", arg.Substring(cut + 1) == "down");
                PlayerLoop.Step();
                break;
            case "key":
                // Key names match KeyCode without regard to case, so "key escape" presses
                // KeyCode.Escape.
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
                    // Takes two floats, so "joystick 0.5 -1" moves the stick to (0.5, -1). It also
                    // records a tap at the screen origin.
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
                // Only the exact word "true" sends true, and every other argument sends false.
                PlayerLoop.SendToAll("OnApplicationFocus", arg == "true");
                PlayerLoop.Step();
                break;
            case "screen":
                // Prints the current state without running a step.
                return Screen();
            case "quit":
                Application.Quit();
                break;
            default:
                // Echoes the whole line, not just the command word.
                return "unknown command: " + line + "\n";
        }
        return "";
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>An object whose collider is off takes no tap, as NGUI's camera finds no collider to hit.</summary>
    private static string Tap(string path)
    {
        // Find also resolves PATH#N. An existing but disabled collider blocks the tap, while an
        // object with no collider still gets OnClick.
        GameObject target = Find(path);
        Collider collider = target != null ? target.GetComponent<Collider>() : null;
        if (collider != null && !collider.enabled)
        {
            // A step still runs, as it does for a tap that lands.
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
            // With no object at the path, the path itself goes to GUI.Press.
            GUI.Press(path);
        }
        Input.Tap(Vector2.zero);
        PlayerLoop.Step();
        return "";
    }

    /// <summary>The active object at PATH; PATH#N is the N-th (from 1) of the active same-named siblings that PATH's last name matches.</summary>
    private static GameObject Find(string path)
    {
        // "Panel/Item#2" gives n = 2, parent Panel and name Item, and returns the second active
        // direct child of Panel named Item. "Item#2" searches the root objects instead.
        int hash = path.LastIndexOf('#');
        if (hash < 0)
        {
            return GameObject.Find(path);
        }
        int n = int.Parse(path.Substring(hash + 1));
        path = path.Substring(0, hash);
        int slash = path.LastIndexOf('/');
        string name = path.Substring(slash + 1);
        GameObject parent = slash < 0 ? null : GameObject.Find(path.Substring(0, slash));
        // A parent path that matches nothing gives null.
        if (slash >= 0 && parent == null)
        {
            return null;
        }
        // ElementAtOrDefault gives null when n is 0 or exceeds the number of matches.
        return (slash < 0 ? Roots() : Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject))
            .Where(o => o.name == name && o.activeInHierarchy).ElementAtOrDefault(n - 1);
    }

    private static GameObject[] Roots()
    {
        // Only active objects without a parent are kept.
        return GameObject.FindObjectsOfTypeIncludingAssets(typeof(GameObject)).Cast<GameObject>()
            .Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray();
    }

    /// <summary>
    /// The scene's name, each active UILabel's text and UISprite's sprite by hierarchy, what OnGUI drew, each
    /// AudioSource playing, and each flying root object (a Rigidbody that is not kinematic) and the main camera.
    /// </summary>
    public static string Screen()
    {
        // Sections come in a fixed order: scene, widget tree, OnGUI lines, audio, then world
        // positions.
        StringBuilder sb = new StringBuilder();
        sb.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
        GameObject[] roots = Roots();
        foreach (GameObject root in roots)
        {
            Print(root.transform, 0, sb);
        }
        foreach (string drawn in GUI.drawn)
        {
            sb.Append("gui: ").Append(drawn).Append('\n');
        }
        // GetComponentsInChildren(false) skips inactive children. A source must also be enabled,
        // playing and have a clip.
        foreach (AudioSource source in roots.SelectMany(r => r.transform.GetComponentsInChildren<AudioSource>(false))
            .Where(a => a.enabled && a.isPlaying && a.clip != null))
        {
            sb.Append("audio: ").Append(source.clip.name).Append('\n');
        }
        Camera camera = Camera.main;
        // Root objects with a non-kinematic Rigidbody, plus the main camera. Distinct lists the
        // camera once if it is also such a root.
        foreach (GameObject flyer in roots.Where(r => r.GetComponent<Rigidbody>() != null && !r.GetComponent<Rigidbody>().isKinematic)
            .Concat(camera != null ? new[] { camera.gameObject } : new GameObject[0]).Distinct())
        {
            Vector3 p = flyer.transform.position;
            // Position has one decimal and yaw is whole degrees, for example "world: Car 1.0 2.5
            // -3.0 90".
            sb.Append(string.Format(CultureInfo.InvariantCulture, "world: {0} {1:0.0} {2:0.0} {3:0.0} {4:0}\n",
                flyer.name, p.x, p.y, p.z, flyer.transform.eulerAngles.y));
        }
        return sb.ToString();
    }

    private static bool HasWidgets(Transform t)
    {
        // True when the object is active and it or any descendant has a UILabel or UISprite. Print
        // calls it at every node, so each subtree is walked again.
        return t.gameObject.activeInHierarchy && (t.GetComponent<UILabel>() != null || t.GetComponent<UISprite>() != null
            || Enumerable.Range(0, t.childCount).Any(i => HasWidgets(t.GetChild(i))));
    }

    private static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!HasWidgets(t))
        {
            return;
        }
        // Two spaces per depth, so depth 2 indents by four.
        sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        if (label != null)
        {
            // A node with both widgets shows both, for example Button "Play" [bg].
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
