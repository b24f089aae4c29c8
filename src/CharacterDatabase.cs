/*
 * Holds the helmet, suit and hand-trail catalogs as a ScriptableObject asset and looks entries up
 * by name. Each lookup is a linear scan with case-sensitive string equality that returns the first
 * match, so a duplicate name hides every later entry with that name.
 */
using UnityEngine;

public class CharacterDatabase : ScriptableObject
{
    public Helmet[] helmetDatabase;
    public Suit[] suitDatabase;
    public HandTrail[] handTrailDatabase;

    /// <summary>
    /// Returns null when no helmet has that name, so callers must check the result before use.
    /// </summary>
    public Helmet GetHelmet(string name)
    {
        for (int i = 0; i < helmetDatabase.Length; i++)
        {
            if (helmetDatabase[i].helmetName == name)
            {
                return helmetDatabase[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on suitName in the same way as GetHelmet and returns null when nothing matches.
    /// </summary>
    public Suit GetSuit(string name)
    {
        for (int i = 0; i < suitDatabase.Length; i++)
        {
            if (suitDatabase[i].suitName == name)
            {
                return suitDatabase[i];
            }
        }
        return null;
    }

    public HandTrail GetHandTrail(string name)
    {
        for (int i = 0; i < handTrailDatabase.Length; i++)
        {
            if (handTrailDatabase[i].handTrailName == name)
            {
                return handTrailDatabase[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Uses the same match as GetHelmet, so a non-negative result indexes the element that
    /// GetHelmet returns. A result of -1 means not found.
    /// </summary>
    public int GetHelmetIndex(string name)
    {
        for (int i = 0; i < helmetDatabase.Length; i++)
        {
            if (helmetDatabase[i].helmetName == name)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetSuitIndex(string name)
    {
        for (int i = 0; i < suitDatabase.Length; i++)
        {
            if (suitDatabase[i].suitName == name)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetHandTrailIndex(string name)
    {
        for (int i = 0; i < handTrailDatabase.Length; i++)
        {
            if (handTrailDatabase[i].handTrailName == name)
            {
                return i;
            }
        }
        return -1;
    }
}
