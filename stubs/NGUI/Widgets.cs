// Stand-in for the NGUI widget kit: rects, widgets (label, sprite, texture), panel, root and the
// NGUIMath/NGUITools helpers the game calls. Nothing is drawn; widgets keep what the code sets.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>An anchor side; only its pixel offset is kept.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();

    /// <summary>The nearest rect on an ancestor object, or null.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null)
                {
                    return rect;
                }
            }
            return null;
        }
    }
}

public class UIWidget : UIRect
{
    private Color mColor = Color.white;
    private int mDepth;
    private int mWidth = 100;
    private int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = Mathf.Clamp(value, 0f, 1f); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Math.Max(0, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Math.Max(0, value); }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>No art to measure: the size stays as it is.</summary>
    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    private string mText = "";
    private int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }
}

public abstract class UIBasicSprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UISprite : UIBasicSprite
{
    private string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }
}

public class UITexture : UIBasicSprite
{
    private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    /// <summary>The height of the virtual screen in UI units: the manual height (no scaling styles here).</summary>
    public int activeHeight
    {
        get { return manualHeight; }
    }
}

public static class NGUIMath
{
    /// <summary>Moves the rect by x, y in its parent's space (anchors are not touched).</summary>
    public static void MoveRect(UIRect rect, float x, float y)
    {
        if (rect == null)
        {
            return;
        }
        Transform t = rect.transform;
        t.localPosition = t.localPosition + new Vector3(x, y, 0f);
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }
}
