/*
 * ScriptableObject that keeps one list of levels for each of three terrains: Volcano, SnowMountain
 * and GreenMountain. A lookup by name takes the text before the first underscore as the terrain,
 * picks that list and scans it for an exact levelName match. A lookup by index picks the list from
 * an explicit terrain name and indexes it directly, so GetLevelIndex and GetLevel(int, string)
 * round-trip for the same terrain.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDatabase : ScriptableObject
{
    public List<Level> levelList_Volcano;
    public List<Level> levelList_SnowMountain;
    public List<Level> levelList_GreenMountain;

    public Level GetLevel(string name)
    {
        // For "Volcano_3" the terrain is "Volcano"; a name without underscores is taken whole, and
        // a null name throws in Split.
        string[] levelInfo = name.Split('_');
        string terrainName = levelInfo[0];
        if (terrainName == "Volcano")
        {
            for (int i = 0; i < levelList_Volcano.Count; i++)
            {
                if (levelList_Volcano[i].levelName == name)
                {
                    return levelList_Volcano[i];
                }
            }
            // A name not found in the chosen list returns null, and the other terrain lists are
            // never searched.
            return null;
        }
        else if (terrainName == "SnowMountain")
        {
            for (int i = 0; i < levelList_SnowMountain.Count; i++)
            {
                if (levelList_SnowMountain[i].levelName == name)
                {
                    return levelList_SnowMountain[i];
                }
            }
            return null;
        }
        else if (terrainName == "GreenMountain")
        {
            for (int i = 0; i < levelList_GreenMountain.Count; i++)
            {
                if (levelList_GreenMountain[i].levelName == name)
                {
                    return levelList_GreenMountain[i];
                }
            }
            return null;
        }
        else
        {
            // An unknown terrain prefix also gives null.
            return null;
        }
    }

    /// <summary>
    /// The index is not range-checked: outside the list the List indexer throws
    /// ArgumentOutOfRangeException, while an unknown terrain returns null.
    /// </summary>
    public Level GetLevel(int index, string terrainName) {
        if (terrainName == "Volcano")
        {
            return levelList_Volcano[index];
        }
        else if (terrainName == "SnowMountain")
        {
            return levelList_SnowMountain[index];
        }
        else if (terrainName == "GreenMountain")
        {
            return levelList_GreenMountain[index];
        }
        else { 
            return null;
        }
    }

    /// <summary>
    /// Returns the position within the level's terrain list, not a global index, and -1 when the
    /// name or its prefix matches nothing.
    /// </summary>
    public int GetLevelIndex(string name) {
        string[] levelInfo = name.Split('_');
        string terrainName = levelInfo[0];
        if (terrainName == "Volcano")
        {
            for (int i = 0; i < levelList_Volcano.Count; i++)
            {
                if (levelList_Volcano[i].levelName == name)
                {
                    return i;
                }
            }
            return -1;
        }
        else if (terrainName == "SnowMountain")
        {
            for (int i = 0; i < levelList_SnowMountain.Count; i++)
            {
                if (levelList_SnowMountain[i].levelName == name)
                {
                    return i;
                }
            }
            return -1;
        }
        else if (terrainName == "GreenMountain")
        {
            for (int i = 0; i < levelList_GreenMountain.Count; i++)
            {
                if (levelList_GreenMountain[i].levelName == name)
                {
                    return i;
                }
            }
            return -1;
        }
        else
        {
            return -1;
        }
    }
}
