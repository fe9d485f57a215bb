/*
 * Runs a one-shot countdown as a coroutine on a caller-supplied MonoBehaviour and tracks whether
 * it is running, cancelled or finished. Nothing is called when the time runs out; callers poll the
 * state properties instead.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Ixralin {

  [Serializable]
  public class Timer
  {
    public float default_duration_ = 1.0f;

    [EndReadOnlyGroup]
    Coroutine m_Coroutine;

    [BeginReadOnlyGroup]
    [SerializeField] TimerState m_State = TimerState.Finished;

    [Serializable]
    enum TimerState
    {
      Running = 0,
      Cancelled = 1,
      Finished = 2
    }

    public bool Running
    {
      get { return m_State == TimerState.Running; }
    }
    public bool NotRunning
    {
      get { return m_State != TimerState.Running; }
    }
    public bool Cancelled
    {
      get { return m_State == TimerState.Cancelled; }
    }

    public void Start(MonoBehaviour monoBehaviour)
    {
      Start(monoBehaviour, default_duration_);
    }

    /// <summary>
    /// Restarting while running stops the old coroutine first, so only the newest countdown can set
    /// Finished. Cancel and restart need the MonoBehaviour that started the coroutine, because
    /// StopCoroutine acts on that behaviour's coroutines.
    /// </summary>
    public void Start(MonoBehaviour monoBehaviour, float time)
    {
      if (Running && (m_Coroutine != null))
        monoBehaviour.StopCoroutine(m_Coroutine);

      m_State = TimerState.Running;
      m_Coroutine = monoBehaviour.StartCoroutine(ExecuteTimer(time));
    }

    public void Cancel(MonoBehaviour monoBehaviour)
    {
      // Cancelling a timer that is not running does nothing and keeps its Finished or Cancelled
      // state.
      if (Running && (m_Coroutine != null))
      {
        monoBehaviour.StopCoroutine(m_Coroutine);

        m_State = TimerState.Cancelled;
      }
    }

    IEnumerator ExecuteTimer(float seconds)
    {
      // WaitForSeconds uses scaled time, so changing Time.timeScale stretches or shortens the
      // wait.
      yield return new WaitForSeconds(seconds);
      m_State = TimerState.Finished;
      m_Coroutine = null;
    }
  }

}
