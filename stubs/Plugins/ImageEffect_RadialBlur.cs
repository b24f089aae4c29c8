// Stand-in for the ImageEffect_RadialBlur camera image effect: only the type, as the game keeps a
// field of it and never calls it; nothing is drawn.
using UnityEngine;

public class ImageEffect_RadialBlur : MonoBehaviour
{
}
