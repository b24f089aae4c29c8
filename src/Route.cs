/*
 * Serializable route: a lookup name, a load path and a list of points.
 */
using UnityEngine;
using System.Collections.Generic;



[System.Serializable]
public class Route
{
    public string routeName;
    public string routeLoadPath;
    public List<Vector3> routePoints;
}
