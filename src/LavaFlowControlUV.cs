/*
 * Scrolls the main texture of the renderer's second material each frame, at rates set by
 * flowSpeedX and flowSpeedY.
 */
using UnityEngine;

public class LavaFlowControlUV : MonoBehaviour {

    public float flowSpeedX;
    public float flowSpeedY;
    private float offsetX = 0f;
    private float offsetY = 0f;
    private Vector2 offset = Vector2.zero;

	// Update is called once per frame
	void Update () {
        offsetX += flowSpeedX * Time.deltaTime;
        offsetY += flowSpeedY * Time.deltaTime;
        // The offset is the accumulator times 0.01, so a flowSpeedX of 10 moves the texture 0.1 UV
        // per second.
        offset.x = offsetX * 0.01f;
        offset.y = offsetY * 0.01f;
        // Past ±99 an accumulator resets to 0, but the offset already set this frame still holds
        // the old value.
        offsetX = offsetX > 99f ? 0f : offsetX;
        offsetY = offsetY > 99f ? 0f : offsetY;
        offsetX = offsetX < -99f ? 0f : offsetX;
        offsetY = offsetY < -99f ? 0f : offsetY;
        renderer.materials[1].SetTextureOffset("_MainTex", offset);
	}
}
