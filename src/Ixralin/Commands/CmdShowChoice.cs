/*
 * Shows a two-option prompt through the DialogueController and finishes only after an option is
 * picked. Each option becomes a UnityEvent. With a follow-up definition, the event runs that
 * command with this one as listener, so CommandFinished ends the choice once the follow-up is
 * done. Without one, the event finishes directly. A blank talker shows an unnamed prompt,
 * otherwise a named one. Prepare reads six values in the order CmdShowChoice adds them; the last
 * two are option label keys.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// Command: xCmdShowChoice

class xCmdShowChoice : Command, ICommandListener
{
    [Tooltip("Left blank if there is not talker")]
    [SerializeField] string talkerKey;
    [SerializeField] string phraseKey;

    //Command definitions for options
    public CmdDefinition onFirstOption;
    public CmdDefinition onSecondOption;

    /// <summary>
    /// A null definition gives an event that only finishes this command, so choosing that option
    /// runs nothing else.
    /// </summary>
    UnityEvent CreateUnityEventFromCommand(CmdDefinition cmd)
    {
        UnityEvent ret = new UnityEvent();

        if(cmd)
        {
            UnityAction a = delegate {
                    // Runs the follow-up in m_Context, so it sees the same context variables as
                    // this command.
                    cmd.Exec(m_Context, this);
            };

            ret.AddListener(a);
        }
        else
        {
            ret.AddListener(() => FinishOk());
        }

        return ret;
    }


    public override void ExecAction()
    {
        UnityEvent one = CreateUnityEventFromCommand(onFirstOption);
        UnityEvent two = CreateUnityEventFromCommand(onSecondOption);

        // Whitespace-only keys count as blank, so a talker of "  " takes the ShowChoice branch.
        if(string.IsNullOrWhiteSpace(talkerKey))
        {
            // ExecAction does not finish the command; it stays running until one of the two events
            // fires.
            DialogueController.Instance.ShowChoice(phraseKey, one, two, choiceOptionKeys);
        }
        else
        {
            DialogueController.Instance.ShowNamedChoice(talkerKey, phraseKey, one, two, choiceOptionKeys);
        }
    }

    public override void Prepare(CommandParams _params)
    {
        talkerKey = _params.GetFirst<string>();
        phraseKey = _params.GetNext<string>();
        onFirstOption = _params.GetNext<CmdDefinition>();
        onSecondOption = _params.GetNext<CmdDefinition>();

        // These are written into the choiceOptionKeys object created by the field initializer.
        choiceOptionKeys.key1 = _params.GetNext<string>();
        choiceOptionKeys.key2 = _params.GetNext<string>();
    }

    public override void UpdateAction() {}   

    void ICommandListener.CommandFinished(CommandAction ca)
    {
        FinishOk();
    }

    [Tooltip("Left blank for using default option key")]
    public DialogueController.ChoiceOptions choiceOptionKeys = new DialogueController.ChoiceOptions();
}

///////////////////////////////////////////////////////////////////
// Usercommand: CmdShowChoice

[UnityEngine.AddComponentMenu("Ixralin/Commands/Dialogues/CmdShowChoice")]
class CmdShowChoice : UserCommand<xCmdShowChoice>
{
    public CmdStringParam talkerKey = new CmdStringParam("Talker");
    public CmdStringParam phraseKey = new CmdStringParam("Phrase");

    public CmdCommandParam onFirstOption = new CmdCommandParam("On First Option");
    public CmdCommandParam onSecondOption = new CmdCommandParam("On Second Option");

    [Tooltip("Left blank for using default option key")]
    public CmdStringParam key1 = new CmdStringParam("Key1");

    [Tooltip("Left blank for using default option key")]
    public CmdStringParam key2 = new CmdStringParam("Key2");

    /// <summary>
    /// This order must match the positional reads in xCmdShowChoice.Prepare.
    /// </summary>
    protected override void FillParams()
    {
        AddParam(talkerKey);
        AddParam(phraseKey);
        AddParam(onFirstOption);
        AddParam(onSecondOption);
        AddParam(key1);
        AddParam(key2);
    }
}

} //namespace
