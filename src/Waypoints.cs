using System.Collections.Generic;
using UnityEngine;

public class Waypoints : MonoBehaviour
{
	public List<Transform> path_point;

	private void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Draws a gizmo ray, then a four-barbed arrowhead with 3-unit barbs at the tip.
	/// </summary>
	private void DrawArrow(Vector3 original, Vector3 direction, Color color)
	{
		Gizmos.color = color;
		Gizmos.DrawRay(original, direction);
		float arrowLength = 3f;
		float arrowAngle = 35f;
		this.DrawArrowEnd(original, direction, arrowLength, arrowAngle, color);
	}

	private void DrawArrowEnd(Vector3 original, Vector3 direction, float arrowLength, float arrowAngle, Color color)
	{
		// Each barb points back along the direction, tilted 35 degrees up, down, left and right,
		// and starts at original + direction, the ray's tip.
		Vector3 a = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(arrowAngle, 0f, 0f)) * Vector3.back;
		Vector3 a2 = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(-arrowAngle, 0f, 0f)) * Vector3.back;
		Vector3 a3 = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0f, arrowAngle, 0f)) * Vector3.back;
		Vector3 a4 = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0f, -arrowAngle, 0f)) * Vector3.back;
		Gizmos.DrawRay(original + direction, a * arrowLength);
		Gizmos.DrawRay(original + direction, a2 * arrowLength);
		Gizmos.DrawRay(original + direction, a3 * arrowLength);
		Gizmos.DrawRay(original + direction, a4 * arrowLength);
	}
}
