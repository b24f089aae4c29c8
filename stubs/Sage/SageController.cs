// Stand-in for the Sage animation state-machine plug-in: the controller the game's animator
// wrappers subclass. It keeps float parameters and the state machines its library asset
// describes, calls the game's state delegates, and plays the Animation clip named after each
// state entered.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one SageMachineRun per state machine of libraryAsset. The list is built lazily and is
/// rebuilt whenever the assigned asset reference changes, which also re-arms auto-start, so the
/// next Update or machine lookup enters the start state of each autoStart machine not yet running.
/// A state change on an active machine first runs the old state's exited delegate. Enter then sets
/// current, plays the clip of that name on the first Animation in the children (cross-fading when
/// the transition time is positive) and runs the entered delegate; an empty state name skips both.
/// Delegates are stored under one key joining machine and state names with a newline, so setting
/// one again replaces it. Float parameters read as 0 when unset or after Reset.
/// </summary>
public abstract class SageController : MonoBehaviour
{
    public SageLibraryAsset libraryAsset;

    [NonSerialized]
    private Dictionary<string, float> floats;
    [NonSerialized]
    private List<Sage.SageMachineRun> machines;
    [NonSerialized]
    private SageLibraryAsset builtFrom;
    [NonSerialized]
    private bool autoStarted;
    [NonSerialized]
    private Dictionary<string, SageStateEnteredDelegate> enteredDelegates;
    [NonSerialized]
    private Dictionary<string, SageStateUpdatedDelegate> updatedDelegates;
    [NonSerialized]
    private Dictionary<string, SageStateExitedDelegate> exitedDelegates;
    [NonSerialized]
    private SageApplyMovementDelegate applyMovement;

    public float GetFloat(string name)
    {
        float value;
        return floats != null && floats.TryGetValue(name, out value) ? value : 0f;
    }

    public void SetFloat(string name, float value)
    {
        if (floats == null)
        {
            floats = new Dictionary<string, float>();
        }
        floats[name] = value;
    }

    public bool IsStateMachineActive(string name)
    {
        Sage.SageMachineRun run = Machine(name);
        return run != null && run.active;
    }

    /// <summary>The current state of an active machine; null when the machine is stopped or unknown.</summary>
    public string GetStateMachineCurrentState(string name)
    {
        Sage.SageMachineRun run = Machine(name);
        return run != null && run.active ? run.current : null;
    }

    public void StartStateMachine(string name, float transitionTime)
    {
        Sage.SageMachineRun run = Machine(name);
        if (run == null || run.active)
        {
            return;
        }
        run.active = true;
        run.current = null;
        Enter(run, run.info.startState, transitionTime);
    }

    public void StopStateMachine(string name, float transitionTime)
    {
        Sage.SageMachineRun run = Machine(name);
        if (run == null || !run.active)
        {
            return;
        }
        Exit(run);
        run.active = false;
        run.current = null;
    }

    public void TransistionToState(string stateMachine, string state, bool allowStateRestart)
    {
        ChangeState(stateMachine, state, 0f, allowStateRestart);
    }

    public void ForceState(string stateMachine, string state, float transitionTime, bool allowStateRestart)
    {
        ChangeState(stateMachine, state, transitionTime, allowStateRestart);
    }

    public void SetStateEnteredDelegate(string stateMachine, string state, SageStateEnteredDelegate callback)
    {
        if (enteredDelegates == null)
        {
            enteredDelegates = new Dictionary<string, SageStateEnteredDelegate>();
        }
        enteredDelegates[Key(stateMachine, state)] = callback;
    }

    public void SetStateUpdatedDelegate(string stateMachine, string state, SageStateUpdatedDelegate callback)
    {
        if (updatedDelegates == null)
        {
            updatedDelegates = new Dictionary<string, SageStateUpdatedDelegate>();
        }
        updatedDelegates[Key(stateMachine, state)] = callback;
    }

    public void SetStateExitedDelegate(string stateMachine, string state, SageStateExitedDelegate callback)
    {
        if (exitedDelegates == null)
        {
            exitedDelegates = new Dictionary<string, SageStateExitedDelegate>();
        }
        exitedDelegates[Key(stateMachine, state)] = callback;
    }

    public void SetApplyMovementDelegate(SageApplyMovementDelegate callback)
    {
        applyMovement = callback;
    }

    /// <summary>
    /// Stops every active machine (calling the exited delegate of its state) and forgets the float
    /// parameters; the machines that start by themselves enter their start state again at the next
    /// frame or the next call that reads or changes a machine.
    /// </summary>
    public virtual void Reset()
    {
        if (machines != null)
        {
            foreach (Sage.SageMachineRun run in machines.ToArray())
            {
                if (run.active)
                {
                    Exit(run);
                    run.active = false;
                    run.current = null;
                }
            }
        }
        floats = null;
        autoStarted = false;
    }

    /// <summary>
    /// Each frame: the machines that start by themselves are started first (after the game's
    /// Start has bound its delegates), then the updated delegate of each active machine's current
    /// state is called, then the movement delegate with no root motion.
    /// </summary>
    private void Update()
    {
        EnsureStarted();
        if (machines == null)
        {
            return;
        }
        bool anyActive = false;
        foreach (Sage.SageMachineRun run in machines.ToArray())
        {
            if (!run.active || run.current == null)
            {
                continue;
            }
            anyActive = true;
            SageStateUpdatedDelegate updated;
            if (updatedDelegates != null && updatedDelegates.TryGetValue(Key(run.info.name, run.current), out updated) && updated != null)
            {
                updated(Time.deltaTime);
            }
        }
        if (anyActive && applyMovement != null)
        {
            applyMovement(Vector3.zero, Vector3.zero, gameObject);
        }
    }

    private void ChangeState(string stateMachine, string state, float transitionTime, bool allowStateRestart)
    {
        Sage.SageMachineRun run = Machine(stateMachine);
        if (run == null)
        {
            return;
        }
        if (!run.info.HasState(state))
        {
            Debug.LogWarning("Sage: state machine '" + stateMachine + "' has no state '" + state + "'");
            return;
        }
        if (run.active && run.current == state && !allowStateRestart)
        {
            return;
        }
        if (run.active)
        {
            Exit(run);
        }
        run.active = true;
        Enter(run, state, transitionTime);
    }

    private void Enter(Sage.SageMachineRun run, string state, float transitionTime)
    {
        run.current = state;
        if (string.IsNullOrEmpty(state))
        {
            return;
        }
        Animation animation = GetComponentInChildren<Animation>();
        if (animation != null)
        {
            if (transitionTime > 0f)
            {
                animation.CrossFade(state, transitionTime);
            }
            else
            {
                animation.Play(state);
            }
        }
        SageStateEnteredDelegate entered;
        if (enteredDelegates != null && enteredDelegates.TryGetValue(Key(run.info.name, state), out entered) && entered != null)
        {
            entered();
        }
    }

    private void Exit(Sage.SageMachineRun run)
    {
        string state = run.current;
        SageStateExitedDelegate exited;
        if (state != null && exitedDelegates != null && exitedDelegates.TryGetValue(Key(run.info.name, state), out exited) && exited != null)
        {
            exited();
        }
    }

    /// <summary>The run-time machine of that name, with the machines that start by themselves started.</summary>
    private Sage.SageMachineRun Machine(string name)
    {
        EnsureStarted();
        if (machines != null)
        {
            foreach (Sage.SageMachineRun run in machines)
            {
                if (run.info.name == name)
                {
                    return run;
                }
            }
        }
        Debug.LogWarning("Sage: " + GetType().Name + " has no state machine '" + name + "'");
        return null;
    }

    private void EnsureBuilt()
    {
        if (machines != null && ReferenceEquals(builtFrom, libraryAsset))
        {
            return;
        }
        machines = new List<Sage.SageMachineRun>();
        builtFrom = libraryAsset;
        autoStarted = false;
        if (libraryAsset == null || libraryAsset.stateMachines == null)
        {
            return;
        }
        foreach (Sage.SageStateMachineInfo info in libraryAsset.stateMachines)
        {
            if (info != null)
            {
                machines.Add(new Sage.SageMachineRun { info = info });
            }
        }
    }

    private void EnsureStarted()
    {
        EnsureBuilt();
        if (autoStarted)
        {
            return;
        }
        autoStarted = true;
        foreach (Sage.SageMachineRun run in machines.ToArray())
        {
            if (run.info.autoStart && !run.active)
            {
                run.active = true;
                run.current = null;
                Enter(run, run.info.startState, 0f);
            }
        }
    }

    private static string Key(string stateMachine, string state)
    {
        return stateMachine + "\n" + state;
    }
}

namespace Sage
{
    /// <summary>A state machine of one controller at run time: whether it runs and in which state.</summary>
    internal class SageMachineRun
    {
        internal SageStateMachineInfo info;
        internal bool active;
        internal string current;
    }
}
