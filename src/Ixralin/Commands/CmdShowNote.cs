/*
 * Shows a note through UINotes and finishes once the note is closed. The content parameter is a
 * translation key, looked up through Translator before display; the type string is passed as is.
 * The command registers itself as the note's listener so that OnClosed can finish it.
 */
using Ixralin;
using UnityEngine;

namespace Ixralin.Commands
{

///////////////////////////////////////////////////////////////////
// Command: xCmdShowNote

class xCmdShowNote : Ixralin.Commands.Command, INoteListener
{
    [SerializeField] string noteType;
    [SerializeField] string noteContent;

    public override void ExecAction()
    {
        // ExecAction leaves the command running; it completes only through INoteListener.OnClosed.
        UINotes.Instance.Show(noteType, Translator.Instance[noteContent], this);
    }

    public override void Prepare(CommandParams _params)
    {
        noteType = _params.GetFirst<string>();
        noteContent = _params.GetNext<string>();
    }

    public override void UpdateAction()
    { }

    void INoteListener.OnClosed()
    { FinishOk(); }

}

///////////////////////////////////////////////////////////////////
// Usercommand: CmdShowNote

[UnityEngine.AddComponentMenu("Ixralin/Commands/Dialogues/CmdShowNote")]
class CmdShowNote : UserCommand<xCmdShowNote>
{
    public CmdStringParam noteType = new CmdStringParam("Type", "NORMAL NOTE");
    public CmdStringParam noteContent = new CmdStringParam("Content");

    protected override void FillParams()
    {
        AddParam(noteType);
        AddParam(noteContent);
    }
}

} //namespace
