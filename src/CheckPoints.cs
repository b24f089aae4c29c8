/*
 * Holds checkpoint transforms and gizmo helpers that draw a ray with four arrowhead barbs at its
 * tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckPoints : MonoBehaviour {
    public List<Transform> checkPointList;

    void OnDrawGizmos() {
    }

    void DrawArrow(Vector3 original, Vector3 direction, Color color) {
        Gizmos.color = color;
        Gizmos.DrawRay(original, direction);
        float arrowLength = 3f;
        float arrowAngle = 35f;
        DrawArrowEnd(original, direction, arrowLength, arrowAngle, color);
    }

    void DrawArrowEnd(Vector3 original, Vector3 direction, float arrowLength, float arrowAngle, Color color) {
        // Each barb is the reverse of the ray direction tilted by arrowAngle about the look
        // frame's x axis (up, down) or y axis (left, right), so from the tip at original +
        // direction the barbs fan back at 35 degrees, and with arrowLength 3 each barb is 3 units
        // long.
        Vector3 barbUp = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(arrowAngle, 0, 0)) * Vector3.back;
        Vector3 barbDown = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(-arrowAngle, 0, 0)) * Vector3.back;
        Vector3 barbLeft = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0, arrowAngle, 0)) * Vector3.back;
        Vector3 barbRight = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0, -arrowAngle, 0)) * Vector3.back;
        Gizmos.DrawRay(original + direction, barbUp * arrowLength);
        Gizmos.DrawRay(original + direction, barbDown * arrowLength);
        Gizmos.DrawRay(original + direction, barbLeft * arrowLength);
        Gizmos.DrawRay(original + direction, barbRight * arrowLength);
    }
}
