/*
 * Serializable setup for one AI wingman: spawn pose, look item names, engine powers and waypoints.
 * The constructor captures the spawn pose from a transform and keeps a reference to the waypoint
 * list it is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class WingmanAI
{
	public LevelItemPoint spawnPoint;

	public string helmetName;

	public string suitName;

	public string handTrailName;

	public string trailName;

	public float maxNormalPower;

	public float maxDivingPower;

	public List<Vector3> aiWaypoints;

	public WingmanAI(Transform transform, List<Vector3> wp)
	{
		this.spawnPoint = new LevelItemPoint(transform);
		this.aiWaypoints = wp;
	}
}
