// The dialogue box, the hint box, and the notes and reports screens of the first scene.
using Gamekit2D;
using Ixralin;
using Ixralin.Inventory;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDialogueUI(Transform ui)
        {
            Add<DialogueController>(Obj("Dialogue", ui));
        }

        static void BuildHelpUI(Transform ui)
        {
            Add<UIHelp>(Obj("Help", ui));
        }

        static void BuildNotesUI(Transform ui)
        {
            var notes = Add<UINotes>(Obj("Notes", ui));
            Add<UINormalNote>(Obj(UINotes.NormalNotesID, notes.NotesRoot.transform));
            var reports = Add<UIInformes>(Obj(UINotes.ReportsID, notes.NotesRoot.transform));
            reports.NormalNote = Add<UINormalNote>(Obj("Report", reports.Root.transform));
        }
    }
}
