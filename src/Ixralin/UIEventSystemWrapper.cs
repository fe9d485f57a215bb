/*
 * Keeps a static stack of earlier UI selections, so a caller can move the EventSystem selection to
 * an object and later return to the previous one. PushSelected_ saves the current selection and
 * selects the new object, and PopSelected_ restores the last saved entry. Every change goes
 * through SetSelected_. That method enables the Button on the new object and registers or removes
 * UISystemInput.Instance on UIInput, depending on whether anything ends up selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ixralin.Inputs;

namespace Ixralin{
public class UIEventSystemWrapper : MonoBehaviour
{    
    /// <summary>
    /// Instance wrapper around the static operation, for callers that hold a component reference.
    /// </summary>
    public void PushSelected(GameObject go)
    {
        PushSelected_(go);
    }

    public static void PushSelected_(GameObject go)
    {
        if(!go) return;

        // push currently selected
        if(selection_stack_.Count == 0)
        {
            selection_stack_.Push(null);
        }
        else
        {
            selection_stack_.Push(EventSystem.current.currentSelectedGameObject);
        }
        
        SetSelected_(go);
    }

    public void PopSelected()
    {
        PopSelected_();
    }
    
    public static void PopSelected_()
    {
        // Popping an empty stack also clears the selection.
        if(selection_stack_.Count>0)
            SetSelected_(selection_stack_.Pop());
        else
            SetSelected_(null);
    }

    
    private static void EnableUIInput_()
    {
        UIInput.Instance.Forbid(UISystemInput.Instance, true);
    }

    private static void DisableUIInput_()
    {
        UIInput.Instance.Unforbid(UISystemInput.Instance);
    }

    private static void SetSelected_(GameObject go)
    {
        EventSystem.current.SetSelectedGameObject(null);
        SetButtonEnabled_(EventSystem.current.currentSelectedGameObject, false);
        // A null target removes UISystemInput.Instance through Unforbid; any other target
        // registers it through Forbid.
        if(go==null)
            DisableUIInput_();
        else
            EnableUIInput_();
        
        SetButtonEnabled_(go, true);
        EventSystem.current.SetSelectedGameObject(go);
        
    }

    /// <summary>
    /// Only objects that have a Button component are affected; null or Button-less objects are
    /// ignored.
    /// </summary>
    private static void SetButtonEnabled_(GameObject go, bool enabled)
    {
        if(go!=null)
        {
            var button_comp = go.GetComponent<Button>();
            if(button_comp)
            {
                button_comp.enabled = enabled;
            }
        }
    }

    // static data
    private static Stack<GameObject> selection_stack_ = new Stack<GameObject>();

}
}
