/*
 * Serializable pair of a trail's name and a load path string.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class Trail
{
	public string trailName;

	public string trailLoadPath;
}
