/*
 * Holds one unnamed UnityEvent and a list of named ones; Invoke fires the unnamed event, and
 * InvokeNamed logs the name and fires the first entry with that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class UnityEventInvoker : MonoBehaviour
{
    [Serializable]
    public struct NamedEvent
    {
        public string name;
        public UnityEvent unityEvent;
    }

    public UnityEvent unnamedEvent;

    public List<NamedEvent> namedEvents;

    public void Invoke()
    {
        unnamedEvent?.Invoke();
    }

    void InvokeNamed(string name)
    {
        Debug.Log("Invoke EVENT: " + name);
        // Find returns a default NamedEvent when no name matches, and its null unityEvent makes ?.
        // skip the call.
        namedEvents.Find(x => x.name == name).unityEvent?.Invoke();
    }
}
