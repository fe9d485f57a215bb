/*
 * Exposes four UnityEvents set in the inspector and fires each one from the matching Unity
 * lifecycle callback (Awake, OnEnable, OnDisable, Start) of this GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class BasicEventListener : MonoBehaviour
{
    public UnityEvent m_OnAwake;

    public UnityEvent m_OnStart;

    public UnityEvent m_OnEnable;

    public UnityEvent m_OnDisable;

    void Awake()
    {
        m_OnAwake.Invoke();
    }

    private void OnEnable()
    {
        m_OnEnable.Invoke();
    }

    void OnDisable()
    {
        m_OnDisable.Invoke();
    }
    
    void Start()
    {
        m_OnStart.Invoke();
    }
}
