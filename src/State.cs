/*
 * Base for states: subclasses override In, Execute, FixedExecute, LateExecute and Out, and
 * ResetState clears the flag set they share.
 */
using UnityEngine;
using System;

public abstract class State : MonoBehaviour
{
    public virtual bool In()
    {
        return false;
    }

    public virtual bool Execute()
    {
        return true;
    }

    public virtual void FixedExecute() { }

    public virtual void LateExecute() { }

    public virtual void Out() { }

    private StateMachine _SM;

    public string GetStateName()
    {
        return this.GetType().ToString();
    }

    /// <summary>
    /// Looks up the StateMachine on the same GameObject and caches it; if none is found the lookup
    /// repeats on each call.
    /// </summary>
    protected StateMachine GetSM()
    {
        if (_SM == null)
            _SM = this.GetComponent(typeof(StateMachine)) as StateMachine;
        return _SM;
    }

    protected Flags mo_stateFlags = new Flags();

    public virtual void ResetState()
    {
        mo_stateFlags.ClearAllFlags();
    }
}
