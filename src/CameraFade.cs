/*
 * Full-screen fade overlay. A 1×1 texture, used as a GUIStyle background, is stretched over the
 * screen in OnGUI. Changing the colour or alpha rewrites that pixel and uploads it with Apply.
 * Nothing is drawn while alpha is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFade : MonoBehaviour {

    public Texture2D fadeTex;

    public Color currColor;

    public GUIStyle style;


    void Awake()
    {
        currColor = Color.black;

        fadeTex = new Texture2D(1, 1);
        fadeTex.SetPixel(0, 0, Color.black);
        fadeTex.Apply();

        style = new GUIStyle();
        style.normal.background = fadeTex;

        
    }

    public void SetFadeTexAlpha( float alpha )
    {
        // Only alpha changes here, so a colour set earlier through SetFadeColor is kept.
        currColor.a = alpha;

        fadeTex.SetPixel(0, 0, currColor);
        fadeTex.Apply();
    }

    public void SetFadeColor( Color color )
    {
        currColor = color;

        fadeTex.SetPixel(0, 0, currColor);
        fadeTex.Apply();
    }

    public float GetFadeAlpha()
    {
        return currColor.a;
    }

    void OnGUI()
    {
        if (currColor.a > 0)
        {
            // A low GUI.depth draws the overlay above OnGUI elements that have higher depth
            // values.
            GUI.depth = -1000;
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), fadeTex, style);
        }
    }

}
