/*
 * Holds an ordered list of path point transforms and has helpers that draw gizmo arrows. DrawArrow
 * draws a ray from the origin along the direction vector, and DrawArrowEnd adds four barbs at its
 * tip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoints : MonoBehaviour
{
	public List<Transform> path_point;

	private void OnDrawGizmos()
	{
	}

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
		// Each barb starts from the arrow's backward direction and is tilted 35 degrees up, down,
		// left or right about the arrow's own axes, giving four 3-unit strokes that meet at
		// original + direction.
		Vector3 barbUp = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(arrowAngle, 0f, 0f)) * Vector3.back;
		Vector3 barbDown = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(-arrowAngle, 0f, 0f)) * Vector3.back;
		Vector3 barbLeft = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0f, arrowAngle, 0f)) * Vector3.back;
		Vector3 barbRight = Quaternion.LookRotation(direction) * Quaternion.Euler(new Vector3(0f, -arrowAngle, 0f)) * Vector3.back;
		Gizmos.DrawRay(original + direction, barbUp * arrowLength);
		Gizmos.DrawRay(original + direction, barbDown * arrowLength);
		Gizmos.DrawRay(original + direction, barbLeft * arrowLength);
		Gizmos.DrawRay(original + direction, barbRight * arrowLength);
	}
}
