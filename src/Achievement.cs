/*
 * Serializable achievement definition: a name, a description format string and its tiers.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievement
{
	public string name;

	public string describe;

	public AchievementLevel[] achievementLevelsArray;
}
