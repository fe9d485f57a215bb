/*
 * Activates at most one child of this object and deactivates the rest. Children are scanned from
 * last to first, and the first one that has no SwitchCondition or whose condition passes is turned
 * on. This runs on enable and, when checkOnUpdate is set, again every frame.
 */
using UnityEngine;

namespace Ixralin {

  [AddComponentMenu("Ixralin/Switches/ObjectSwitcher")]
  public class ObjectSwitcher : MonoBehaviour
  {
    public bool checkOnUpdate = false;
    protected void OnEnable()
    {
      UpdateSwitch();
    }

    protected void Update()
    {
      if (checkOnUpdate)
      {
        UpdateSwitch();
      }
    }

    void UpdateSwitch()
    {
      bool enableState = false;

      // We go from last to first!
      for (int src_i = transform.childCount - 1; src_i >= 0; --src_i)
      {
        Transform child = transform.GetChild(src_i);
        SwitchCondition condition = child.GetComponent<SwitchCondition>();

        // Only child 0 can lack a condition without a warning, which makes it the fallback. A
        // child elsewhere without a condition is still treated as passing.
        if ((condition == null) && (src_i > 0))
        {
          Debug.LogWarning("ObjectSwitcher: WARNING: Object without condition! " + this.GetFullName());
        }

        // We activate from last to first!
        if (!enableState)
        {
          if ((condition == null) || condition.Check())
          {
            child.gameObject.SetActive(true);
            enableState = true;
            continue;
          }
        }

        child.gameObject.SetActive(false);
      }
    }
  }
}
