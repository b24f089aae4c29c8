// Stand-in for the NGUI widget kit: event delegates, the camera's hovered object, event listener,
// buttons, toggles, grid, scroll view and centring on a child. The host sends "OnClick" and
// "OnPress" (bool) to a tapped object's components through PlayerLoop.SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A call to make: a method found by name on a behaviour (as prefab data gives it) or a callback.
/// Only target and method name are serialized; the callback is kept aside and rebuilt from them
/// where missing (a copy made by Instantiate).
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    private static readonly ConditionalWeakTable<EventDelegate, Callback> callbacks = new ConditionalWeakTable<EventDelegate, Callback>();

    private MonoBehaviour mTarget;
    private string mMethodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public EventDelegate(Callback call)
    {
        if (call == null)
        {
            return;
        }
        callbacks.AddOrUpdate(this, call);
        if (call.Target is MonoBehaviour mb)
        {
            mTarget = mb;
            mMethodName = call.Method.Name;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return null;
        }
        EventDelegate existing = list.FirstOrDefault(d => d != null && d.Matches(callback));
        if (existing != null)
        {
            return existing;
        }
        EventDelegate made = new EventDelegate(callback);
        list.Add(made);
        return made;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return false;
        }
        int index = list.FindIndex(d => d != null && d.Matches(callback));
        if (index < 0)
        {
            return false;
        }
        list.RemoveAt(index);
        return true;
    }

    /// <summary>Runs each entry in order; an entry removed by an earlier one is skipped.</summary>
    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            if (d != null && list.Contains(d))
            {
                d.Invoke();
            }
        }
    }

    internal MonoBehaviour target
    {
        get { return mTarget; }
    }

    internal string methodName
    {
        get { return mMethodName; }
    }

    private bool Matches(Callback callback)
    {
        if (callbacks.TryGetValue(this, out Callback own) && own.Equals(callback))
        {
            return true;
        }
        return !ReferenceEquals(mTarget, null) && ReferenceEquals(callback.Target, mTarget) && callback.Method.Name == mMethodName;
    }

    private Callback GetCallback()
    {
        if (callbacks.TryGetValue(this, out Callback cached))
        {
            return cached;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return null;
        }
        MethodInfo method = PlayerLoop.FindMethod(mTarget.GetType(), mMethodName, 0);
        if (method == null)
        {
            Debug.LogWarning("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
            return null;
        }
        Callback made;
        if (method.ReturnType == typeof(void))
        {
            made = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
        }
        else
        {
            MonoBehaviour owner = mTarget;
            made = () =>
            {
                try
                {
                    method.Invoke(owner, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            };
        }
        callbacks.AddOrUpdate(this, made);
        return made;
    }

    private void Invoke()
    {
        Callback call = GetCallback();
        if (call == null)
        {
            return;
        }
        if (call.Target is UnityEngine.Object o && o == null)
        {
            return;
        }
        call();
    }

    public override string ToString()
    {
        return (ReferenceEquals(mTarget, null) ? "(callback)" : mTarget.GetType().Name) + "." + mMethodName;
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The object under the finger; the host sets it before sending a tap.</summary>
    public static GameObject hoveredObject;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public Action<GameObject> onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    private void OnClick()
    {
        onClick?.Invoke(gameObject);
    }

    private void OnPress(bool isPressed)
    {
        onPress?.Invoke(gameObject, isPressed);
    }
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    /// <summary>The object whose sprite the button changes; its own object when unset.</summary>
    internal GameObject tweenTarget;

    internal UISprite TargetSprite()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        return go.GetComponent<UISprite>();
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    private string mNormalSprite;

    /// <summary>Sets the sprite shown at rest, and shows it at once (in a scene).</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (gameObject != null && !gameObject.isTemplate)
            {
                UISprite sprite = TargetSprite();
                if (sprite != null)
                {
                    sprite.spriteName = value;
                }
            }
        }
    }

    private void Awake()
    {
        if (string.IsNullOrEmpty(mNormalSprite))
        {
            UISprite sprite = TargetSprite();
            if (sprite != null)
            {
                mNormalSprite = sprite.spriteName;
            }
        }
    }

    private void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    private void OnPress(bool isPressed)
    {
        UISprite sprite = TargetSprite();
        if (sprite == null)
        {
            return;
        }
        if (isPressed && !string.IsNullOrEmpty(pressedSprite))
        {
            sprite.spriteName = pressedSprite;
        }
        else if (!isPressed && !string.IsNullOrEmpty(pressedSprite) && !string.IsNullOrEmpty(mNormalSprite))
        {
            sprite.spriteName = mNormalSprite;
        }
    }
}

/// <summary>
/// An on/off switch. Toggles of the same non-zero group are exclusive: turning one on turns the
/// others of the group off. Each change runs onChange.
/// </summary>
public class UIToggle : UIWidgetContainer
{
    private static readonly List<UIToggle> enabledToggles = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;
    private bool mValueSet;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value); }
    }

    /// <summary>The lit toggle of the group among enabled toggles, or null.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        return enabledToggles.FirstOrDefault(t => t != null && t.group == group && t.mIsActive);
    }

    private void Awake()
    {
        if (!mValueSet)
        {
            mValueSet = true;
            mIsActive = startsActive;
        }
    }

    private void OnEnable()
    {
        enabledToggles.RemoveAll(t => t == null);
        if (!enabledToggles.Contains(this))
        {
            enabledToggles.Add(this);
        }
    }

    private void OnDisable()
    {
        enabledToggles.Remove(this);
    }

    private void OnClick()
    {
        if (group != 0 && mIsActive)
        {
            return;
        }
        Set(!mIsActive);
    }

    private void Set(bool state)
    {
        mValueSet = true;
        if (mIsActive == state)
        {
            return;
        }
        if (gameObject == null || gameObject.isTemplate)
        {
            mIsActive = state;
            return;
        }
        if (state && group != 0)
        {
            foreach (UIToggle other in enabledToggles.ToArray())
            {
                if (other != null && other != this && other.group == group && other.mIsActive)
                {
                    other.Set(false);
                }
            }
        }
        mIsActive = state;
        EventDelegate.Execute(onChange);
    }
}

internal enum UIGridArrangement
{
    Horizontal,
    Vertical,
}

/// <summary>
/// Lays its children out in cells, in child order, the first at the grid's origin: a row to the
/// right (Horizontal) or a column downwards (Vertical), wrapping after maxPerLine when set.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    internal UIGridArrangement arrangement = UIGridArrangement.Horizontal;
    internal int maxPerLine;
    internal bool hideInactive = true;
    private bool mReposition;

    /// <summary>Asks for a Reposition on the grid's next Update.</summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    /// <summary>The i-th child the grid lays out.</summary>
    public Transform GetChild(int index)
    {
        List<Transform> list = ChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = ChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int column = arrangement == UIGridArrangement.Horizontal ? along : across;
            int row = arrangement == UIGridArrangement.Horizontal ? across : along;
            Transform t = list[i];
            t.localPosition = new Vector3(column * cellWidth, -row * cellHeight, t.localPosition.z);
        }
    }

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }

    private List<Transform> ChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        return list;
    }
}

/// <summary>A scroll view; nothing is dragged here, so onDragFinished is only kept.</summary>
public class UIScrollView : MonoBehaviour
{
    public Action onDragFinished;

    /// <summary>The content is not clipped or scrolled here: nothing to reset.</summary>
    public void ResetPosition()
    {
    }
}

/// <summary>
/// Centres a child of its object (a grid) by moving the panel above it: the point to centre on is
/// where the panel's origin was when first seen.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    private GameObject mCenteredObject;
    private bool mHasRest;
    private Vector3 mRest;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        Transform panel = PanelTransform();
        Vector3 delta = CentrePoint(panel) - target.position;
        delta.z = 0f;
        panel.position = panel.position + delta;
        mCenteredObject = target.gameObject;
    }

    /// <summary>Centres the active child nearest to the centre.</summary>
    public void Recenter()
    {
        Transform panel = PanelTransform();
        Vector3 centre = CentrePoint(panel);
        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 offset = t.position - centre;
            offset.z = 0f;
            float d = offset.sqrMagnitude;
            if (d < best)
            {
                best = d;
                nearest = t;
            }
        }
        if (nearest == null)
        {
            mCenteredObject = null;
            return;
        }
        CenterOn(nearest);
    }

    private void Awake()
    {
        PanelTransform();
    }

    private Transform PanelTransform()
    {
        Transform panel = null;
        for (Transform t = transform.parent; t != null && panel == null; t = t.parent)
        {
            if (t.GetComponent<UIScrollView>() != null || t.GetComponent<UIPanel>() != null)
            {
                panel = t;
            }
        }
        if (panel == null)
        {
            panel = transform.parent != null ? transform.parent : transform;
        }
        if (!mHasRest)
        {
            mHasRest = true;
            mRest = panel.localPosition;
        }
        return panel;
    }

    private Vector3 CentrePoint(Transform panel)
    {
        return panel.parent != null ? panel.parent.TransformPoint(mRest) : mRest;
    }
}
