/*
 * Shows a breather's oxygen value as "Oxygen: " plus the number, on the Text component of the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin{
public class OxygenUI : MonoBehaviour
{
    protected Text m_text;

    public void OnOxygenChanged(Breather breather)
    {
        m_text.text = "Oxygen: " + breather.m_oxygen;
    }

    private void Awake()
    {
        m_text = GetComponent<Text>();
    }

}
}
