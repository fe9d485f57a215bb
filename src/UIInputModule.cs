/*
 * Makes the StandaloneInputModule read from the game's UISystemInput, so UI navigation, submit and
 * cancel follow that system and mouse buttons never register. Update also reselects the last
 * selected UI object whenever the EventSystem's selection becomes empty after something has been
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Ixralin;

public class UIInputModule : BaseInput
{
    GameObject last_selected_ = null;

    protected override void Awake()
    {
        var module = GetComponent<StandaloneInputModule>();
        if (module)
        {
            // inputOverride makes the module query this BaseInput instead of Unity's Input class.
            module.inputOverride = this;
        }
    }

    public override float GetAxisRaw(string axisName)
    {
        UISystemInput instance = UISystemInput.Instance;
        if (!instance)
        {
            return 0f;
        }

        // While Accept or Cancel reports Down, the navigation axes read 0, so a confirm press does
        // not also move the selection.
        if (instance.Accept.Down || instance.Cancel.Down)
        {
            return 0;
        }

        // These are the module's default axis names, and any other axis reads 0.
        if (axisName == "Horizontal")
        {
            return UISystemInput.Instance.Horizontal.Value;
        }
        else if (axisName == "Vertical")
        {
            return UISystemInput.Instance.Vertical.Value;
        }
        return 0f;
    }

    public override bool GetButtonDown(string buttonName)
    {
        UISystemInput instance = UISystemInput.Instance;
        if (!instance)
        {
            return false;
        }

        bool button_down = false;

        if (buttonName == "Submit")
        {
            button_down = instance.Accept.Down;
        }
        else if (buttonName == "Cancel")
        {
            //To avoid cancel option on accept release
            button_down = !instance.Accept.Down && instance.Cancel.Down;
        }
        return button_down;
    }

    public override bool GetMouseButton(int button)
    {
        // Mouse buttons always read as released, so clicks do nothing through this module, while
        // the pointer position still comes from the base input and hover events keep working.
        return false;
    }

    public override bool GetMouseButtonDown(int button)
    {
        return false;
    }

    public override bool GetMouseButtonUp(int button)
    {
        return false;
    }

    void Update()
    {
        EventSystem es = EventSystem.current;
        // Remembers the latest non-null selection and restores it when the selection is cleared. A
        // destroyed object compares equal to null under Unity's overload, so it is not restored.
        if (es.currentSelectedGameObject != null && es.currentSelectedGameObject != last_selected_)
        {
            last_selected_ = es.currentSelectedGameObject;
        }
        else if (last_selected_ != null && es.currentSelectedGameObject == null)
        {
            es.SetSelectedGameObject(last_selected_);
        }
    }
}
