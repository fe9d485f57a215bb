/*
 * Steps through a list of named states, runs the current state's command when invoked, and fires
 * transition rules on each state change. SetState takes an index or a name and maps out-of-range
 * indices according to OverStateBehaviour. ChangeState then runs matching ChangeStateRule events
 * before storing the new index. Invoking executes the current state's CmdDefinition with this
 * object as listener, and when that command finishes, FinishInvoke ends the invocation.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using Ixralin.Commands;

namespace Ixralin
{
  public class StateEventMachine : Invokable, ICommandListener
  {
    public int currentState;

    public enum OverStateBehaviour
    {
      Cyclic,
      StayInLast,
      End
    }
    public OverStateBehaviour overStateBehaviour;

    [System.Serializable]
    public class StateDefinition
    {
      public string stateName;
      public CmdDefinition invokeCommand;
    }
    public List<StateDefinition> States;

    [System.Serializable]
    public class ChangeStateRule
    {
      /// <summary>
      /// Written as "from/to", where either side may be "*" to match any state name, including the
      /// null used for indices outside the list.
      /// </summary>
      public string stateFromTo = "*/*";
      public bool exitRule = true;
      public UnityEvent OnChange;

      /// <summary>
      /// On a match, invokes OnChange and returns exitRule; on a mismatch it returns false without
      /// invoking anything.
      /// </summary>
      public bool Check(string prev, string next)
      {
        string[] parts = stateFromTo.Split('/');

        if (parts[0] != "*")
        {
          if (parts[0] != prev) return false;
        }

        if (parts[1] != "*")
        {
          if (parts[1] != next) return false;
        }

        OnChange.Invoke();

        return exitRule;
      }
    };

    public List<ChangeStateRule> StateChangeRules;


    public void NextState()
    {
      SetState(currentState + 1);
    }

    /// <summary>
    /// With three states and s = 5, Cyclic gives 0 (not 5 mod 3), StayInLast gives 2, and End gives
    /// 3, an index past the list where invoking does nothing. Negative values pass through
    /// unchanged.
    /// </summary>
    public void SetState(int s)
    {
      int realState = s;

      if (realState >= States.Count)
      {
        if (overStateBehaviour == OverStateBehaviour.Cyclic)
        {
          realState = 0;
        }
        else if (overStateBehaviour == OverStateBehaviour.StayInLast)
        {
          realState = States.Count - 1;
        }
        else
        {
          realState = States.Count;
        }
      }

      ChangeState(realState);
    }

    public void SetState(string s_str)
    {
      int s = StrStateToInt(s_str);

      SetState(s);
    }

    protected override void Invoke_()
    {
      // Passes this object as listener, so completion comes back through CommandFinished.
      InvokeInternal(null, this);
    }

    public void InvokeFromCommand(Command.Context _context, ICommandListener _listener)
    {
      InvokeInternal(_context, _listener);
    }

    void InvokeInternal(Command.Context _context, ICommandListener _listener)
    {
      // Runs nothing when the index is outside the list, which covers the End state.
      if ((currentState >= 0) && (currentState < States.Count))
      {
        States[currentState].invokeCommand?.Exec(_context, _listener);
      }
    }


    protected void ChangeState(int nextState)
    {
      // Setting the current state again fires no rules.
      if (nextState == currentState)
        return;

      string prevName = (currentState >= 0 && currentState < States.Count) ? States[currentState].stateName : null;
      string nextName = (nextState >= 0 && nextState < States.Count) ? States[nextState].stateName : null;

      // OnExit
      foreach (var rule in StateChangeRules)
      {
        if (rule.Check(prevName, nextName))
        {
          break;
        }
      }

      // Assigned after the rules run, so OnChange handlers still see the previous currentState.
      currentState = nextState;
    }

    /// <summary>
    /// Linear search that returns the first state with that name and throws if none matches.
    /// </summary>
    protected int StrStateToInt(string s_str)
    {
      int state = 0;
      for ( ; state < States.Count; state++)
      {
        if (States[state].stateName == s_str)
          break;
      }

      if (state == States.Count)
        throw new UnityException("StrStateToInt: State [" + s_str + "] not found!");

      return state;
    }

    void ICommandListener.CommandFinished(CommandAction ca)
    {
      FinishInvoke();
    }
  }
}
