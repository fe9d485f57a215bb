/*
 * Runs in edit mode too: on Awake, when UseParentName is set and a parent exists, renames this
 * object to "#" plus the parent's name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugTag : MonoBehaviour 
{

  public bool UseParentName = true;
  public bool ForceY = false;
  public float ForcedYValue = 1;

  void Awake ()
  {
    if (UseParentName) SetParentName();
  }

  void SetParentName ()
  {
    Transform parentTr = transform.parent;
    if ( parentTr )
    {
      gameObject.name = "#" + parentTr.name;
    }
  }

  void Update()
  {
  }

  void Reset()
  {
    UseParentName = true;
    ForceY = true;
    ForcedYValue = 2.25f;
  }

}
