/*
 * Opens a dialogue of one or more pages for a talker and finishes when the DialogueController
 * reports that it closed. The page list is the phrase key followed by the extra page keys. While
 * the command runs, UpdateAction counts elapsed time and clears the removeImmunity flag after two
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixralin.Events;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// Command: xCmdShowDialog

class xCmdShowDialog : Ixralin.Commands.Command
{
    [SerializeField] string talkerKey;
    [SerializeField] string phraseKey;

    [SerializeField]
    private List<string> extraPageKeys = new List<string>();

    [SerializeField]
    private bool removeImmunity;

    private float elapsed;

    public override void ExecAction()
    {
        // Copies the list before inserting, so extraPageKeys itself is not changed; phrase "A"
        // with extras "B" and "C" gives pages A, B, C.
        List<string> dialogKeys = new List<string>(extraPageKeys);
        dialogKeys.Insert(0, phraseKey);

        // Reset on each run so the two-second window starts when the dialogue opens.
        elapsed = 0f;

        DialogueController.Instance.ShowDialogue(talkerKey, dialogKeys, OnDialogueClosed);
    }

    public override void Prepare(CommandParams _params)
    {
        talkerKey = _params.GetFirst<string>();
        phraseKey = _params.GetNext<string>();
        extraPageKeys = _params.GetNext<List<string>>();
        removeImmunity = _params.GetNext<bool>();
    }

    public override void UpdateAction()
    {
        elapsed += Time.deltaTime;

        // The comparison is strictly greater, so the flag clears on the first frame after more
        // than 2 seconds have built up.
        if(removeImmunity == true && elapsed > 2.0f)
        { removeImmunity = false; }
    }

    private void OnDialogueClosed()
    {
        FinishOk();
    }
}

///////////////////////////////////////////////////////////////////
// Usercommand: CmdShowDialog

[UnityEngine.AddComponentMenu("Ixralin/Commands/Dialogues/CmdShowDialog")]
class CmdShowDialog : UserCommand<xCmdShowDialog>
{
    public CmdStringParam talkerKey = new CmdStringParam("Talker");
    public CmdStringParam phraseKey = new CmdStringParam("Phrase");
    public List<string> extraPageKeys = new List<string>();

    public CmdBoolParam immunityRemove = new CmdBoolParam("Remove Immunity", true);


    protected override void FillParams()
    {
        AddParam(talkerKey);
        AddParam(phraseKey);
        // The list has no CmdParam wrapper, so it goes in as a raw value between the phrase and
        // the bool, matching Prepare's read order.
        parms.Add(extraPageKeys);
        AddParam(immunityRemove);
    }
}

} //namespace
