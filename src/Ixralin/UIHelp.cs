/*
 * Shows translated help text through a UIHelpInternal.FSM. ShowHelp and HideHelp forward to the
 * current state's OnShow and OnHide, and the states reach the root, text mesh and timings through
 * the IController methods this class implements explicitly.
 */
using UnityEngine;
using TMPro;
using System;

namespace Ixralin
{

public class UIHelp : MonoBehaviour, UIHelpInternal.IController
{
    #region Structs
    [Serializable]
    public struct Timings
    {
        public float Appear;
        public float Hide;
        [Tooltip("Characters per second")]
        public float TextSpeed;
    }
    #endregion

    public static UIHelp Instance = null;

    [SerializeField]
    private GameObject root_ = null;
    [SerializeField]
    private TextMeshProUGUI text_mesh_ = null;

    private UIHelpInternal.FSM fsm_;
    [SerializeField]
    private Timings timings_;


    private void Awake()
    {
        // A newer UIHelp replaces an older one by destroying the older one's object.
        if (Instance)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;

        fsm_ = new UIHelpInternal.FSM(this);
    }

    public void ShowHelp(string text)
    {
        // The text is hidden and replaced before OnShow, so the state starts with the new text and
        // no characters shown.
        text_mesh_.maxVisibleCharacters = 0;
        text_mesh_.text = Translator.Instance[text];
        fsm_.GetCurrent().OnShow();
    }

    public void HideHelp()
    {
        fsm_.GetCurrent().OnHide();
    }


    #region Forwards
    void UIHelpInternal.IController.SetState<StateType>()
    {
        fsm_.SetState<StateType>();
    }
    GameObject UIHelpInternal.IController.GetRoot()
    {
        return root_;
    }
    TextMeshProUGUI UIHelpInternal.IController.GetText()
    {
        return text_mesh_;
    }
    Timings UIHelpInternal.IController.GetTimings()
    {
        return timings_;
    }
    #endregion
}

} //namespace Ixralin
