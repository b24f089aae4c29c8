// Stand-in for the EasyTouch virtual joystick: an on-screen widget (bg and thumb sprites) that,
// while held, raises On_JoystickHolding every frame with its axis in -1..1, and raises
// On_JoystickMoveEnd once when let go. Fingers are the host's: HostMove and HostRelease.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Joystick : MonoBehaviour
{
    private static readonly List<Joystick> live = new List<Joystick>();

    public UIWidget bg;
    public UIWidget thumb;
    public string JoystickName = "";

    public static event Action<Joystick> On_JoystickHolding;
    public static event Action<Joystick> On_JoystickMoveEnd;

    [NonSerialized]
    private Vector2 axis = Vector2.zero;
    [NonSerialized]
    private bool holding;
    [NonSerialized]
    private bool restKnown;
    [NonSerialized]
    private Vector3 thumbRest;

    public Vector2 JoystickAxis
    {
        get { return axis; }
    }

    public bool IsHolding
    {
        get { return holding; }
    }

    /// <summary>Whether the joystick re-centres under the finger where a touch begins (no effect here).</summary>
    public bool IsMoveWithTouch
    {
        set { }
    }

    /// <summary>Lets go without an event and puts the thumb back in the middle.</summary>
    public void Init()
    {
        holding = false;
        axis = Vector2.zero;
        PlaceThumb();
    }

    /// <summary>For the host and tests: a finger holds every live joystick at x, y (each -1..1).</summary>
    public static void HostMove(float x, float y)
    {
        live.RemoveAll(j => j == null);
        foreach (Joystick joystick in live.ToArray())
        {
            if (joystick != null && joystick.IsLive())
            {
                joystick.axis = new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f));
                joystick.holding = true;
                joystick.PlaceThumb();
            }
        }
    }

    /// <summary>For the host and tests: the finger leaves; each held joystick raises On_JoystickMoveEnd once.</summary>
    public static void HostRelease()
    {
        foreach (Joystick joystick in live.ToArray())
        {
            if (joystick != null && joystick.holding)
            {
                joystick.holding = false;
                joystick.axis = Vector2.zero;
                joystick.PlaceThumb();
                if (On_JoystickMoveEnd != null)
                {
                    On_JoystickMoveEnd(joystick);
                }
            }
        }
    }

    private void OnEnable()
    {
        if (!live.Contains(this))
        {
            live.Add(this);
        }
    }

    /// <summary>A hidden joystick lets go: the hold ends with On_JoystickMoveEnd.</summary>
    private void OnDisable()
    {
        live.Remove(this);
        bool wasHolding = holding;
        holding = false;
        axis = Vector2.zero;
        PlaceThumb();
        if (wasHolding && On_JoystickMoveEnd != null)
        {
            On_JoystickMoveEnd(this);
        }
    }

    private void Update()
    {
        if (holding && On_JoystickHolding != null)
        {
            On_JoystickHolding(this);
        }
    }

    private bool IsLive()
    {
        return enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Moves the thumb from its rest place by the axis times the radius of the background.</summary>
    private void PlaceThumb()
    {
        if (thumb == null)
        {
            return;
        }
        if (!restKnown)
        {
            thumbRest = thumb.transform.localPosition;
            restKnown = true;
        }
        float radius = bg != null && bg.width > 0 ? bg.width * 0.5f : 50f;
        thumb.transform.localPosition = thumbRest + new Vector3(axis.x * radius, axis.y * radius, 0f);
    }
}
