/*
 * Shows each stress value as "Stress: " plus the number, on the Text component of the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin{
public class StressUI : MonoBehaviour
{
    protected Text m_text;

    public void OnStressChanged(float value)
    {
        m_text.text = "Stress: " + value;
    }

    private void Awake()
    {
        m_text = GetComponent<Text>();
    }
}
}
