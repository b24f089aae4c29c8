/*
 * ScriptableObject array of terrain settings, searched linearly by terrainName; GetTerrain returns
 * the first match or null, and GetTerrainIndex returns its array position or -1.
 */
using UnityEngine;

public class TerrainDatabase : ScriptableObject
{
    public LevelTerrain[] terrains;

    public LevelTerrain GetTerrain(string name)
    {
        for (int i = 0; i < terrains.Length; i++)
        {
            if (terrains[i].terrainName == name)
            {
                return terrains[i];
            }
        }
        return null; 
    }

    public int GetTerrainIndex(string name)
    {
        for (int i = 0; i < terrains.Length; i++)
        {
            if (terrains[i].terrainName == name)
            {
                return i;
            }
        }
        return -1;
    }

}
