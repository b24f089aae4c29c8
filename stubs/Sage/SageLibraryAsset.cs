// Stand-in for the Sage animation state-machine plug-in: the library asset describing the state
// machines of a controller, read from Resources/<path>.json, e.g.
// { "type": "SageLibraryAsset", "stateMachines": [ { "name": "Main", "autoStart": true,
//   "startState": "Jump", "states": ["Jump", "OpenParachute", "Pose"] } ] }
using System;
using System.Collections.Generic;
using UnityEngine;

public class SageLibraryAsset : ScriptableObject
{
    internal List<Sage.SageStateMachineInfo> stateMachines = new List<Sage.SageStateMachineInfo>();
}

namespace Sage
{
    /// <summary>One state machine of a library asset: its states, and whether and where it starts by itself.</summary>
    [Serializable]
    internal class SageStateMachineInfo
    {
        internal string name = "";
        internal bool autoStart;
        internal string startState = "";
        internal List<string> states = new List<string>();

        internal bool HasState(string stateName)
        {
            return states == null || states.Count == 0 || states.Contains(stateName);
        }
    }
}
