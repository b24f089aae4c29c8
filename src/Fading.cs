using UnityEngine;

/// <summary>
/// Full-screen fade on the object named "Fade", drawn through OnGUI as CameraFade draws its own.
/// BeginFade(+1) fades to black and BeginFade(-1) fades in; the alpha moves by fadeSpeed a second.
/// </summary>
public class Fading : MonoBehaviour {

    public float fadeSpeed = 0.8f;

    private Texture2D fadeTex;

    private GUIStyle style;

    private float alpha;

    private int fadeDir;

    void Awake()
    {
        fadeTex = new Texture2D(1, 1);
        style = new GUIStyle();
        style.normal.background = fadeTex;
    }

    /// <summary>
    /// Returns fadeSpeed; a full fade takes 1 / fadeSpeed seconds.
    /// </summary>
    public float BeginFade(int direction)
    {
        fadeDir = direction;
        return fadeSpeed;
    }

    void OnGUI()
    {
        alpha = Mathf.Clamp(alpha + fadeDir * fadeSpeed * Time.deltaTime, 0f, 1f);
        if (alpha > 0)
        {
            fadeTex.SetPixel(0, 0, new Color(0, 0, 0, alpha));
            fadeTex.Apply();
            GUI.depth = -1000;
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), fadeTex, style);
        }
    }
}
