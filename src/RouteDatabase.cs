/*
 * ScriptableObject route list; GetRoute scans it and returns the first exact routeName match, or
 * null if none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouteDatabase : ScriptableObject
{
    public List<Route> routeList;

    public Route GetRoute(string name)
    {
        for (int i = 0; i < routeList.Count; i++)
        {
            if (routeList[i].routeName == name)
            {
                return routeList[i];
            }
        }
        return null;
    }
}
