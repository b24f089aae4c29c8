/*
 * ScriptableObject asset that stores the list of achievement definitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementDatabase : ScriptableObject
{
	public List<Achievement> AchievementList;
}
