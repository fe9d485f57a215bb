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
        /// <summary>A text object, as a prefab's TextMeshPro child.</summary>
        static TextMeshProUGUI TextChild(string name, Transform parent) =>
            Obj(name, parent).AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// Makes the named child through Obj under parent, as TextChild does, and returns its Image
        /// so callers can hang further children on its transform.
        /// </summary>
        static Image ImageChild(string name, Transform parent) => Obj(name, parent).AddComponent<Image>();

        /// <summary>
        /// Wires every field of the DialogueController to an object made for it. Each box is made
        /// before the texts inside it, since each text is parented to its box's transform.
        /// </summary>
        static void BuildDialogueUI(Transform ui)
        {
            var dialogue = Obj("Dialogue", ui);
            var d = dialogue.AddComponent<DialogueController>();
            var at = dialogue.transform;

            d.simpleTextBox = ImageChild("Box", at);
            d.simpleTextMesh = TextChild("Text", d.simpleTextBox.transform);
            d.namedTextBox = ImageChild("NamedBox", at);
            // A named box holds two texts, Who and Text. Those names recur under other boxes, so
            // only the parent tells them apart.
            d.whoDialogueTextMesh = TextChild("Who", d.namedTextBox.transform);
            d.namedTextMesh = TextChild("Text", d.namedTextBox.transform);
            d.dialogueArrow = ImageChild("Arrow", at);

            // The choice boxes repeat the plain and named layout above, and Options holds the two
            // answers.
            d.choiceTextBox = ImageChild("ChoiceBox", at);
            d.choiceTextMesh = TextChild("Text", d.choiceTextBox.transform);
            d.namedChoiceTextBox = ImageChild("NamedChoiceBox", at);
            d.whoChoiceTextMesh = TextChild("Who", d.namedChoiceTextBox.transform);
            d.namedChoiceTextMesh = TextChild("Text", d.namedChoiceTextBox.transform);
            d.choiceSelectBox = ImageChild("Options", at);
            d.choiceTextMesh1 = TextChild("Option1", d.choiceSelectBox.transform);
            // Each Highlight is made under its option's text, not under Options.
            d.choiceHighlight1 = ImageChild("Highlight", d.choiceTextMesh1.transform);
            d.choiceTextMesh2 = TextChild("Option2", d.choiceSelectBox.transform);
            d.choiceHighlight2 = ImageChild("Highlight", d.choiceTextMesh2.transform);
        }

        /// <summary>
        /// UIHelp's members are given through Set with their names as strings, so renaming one in
        /// UIHelp is not caught when this compiles.
        /// </summary>
        static void BuildHelpUI(Transform ui)
        {
            var help = Obj("Help", ui).AddComponent<UIHelp>();
            var root = Obj("Box", help.transform, false);   // hidden until a hint slides it in
            Set(help, "root_", root);
            // While a hint is shown, the UI's accept raises Events/HelpAccept.
            Set(root.AddComponent<UIInputNotifier>(), "on_accept_down_", Asset<Ixralin.Events.AssetBasicEvent>("Events/HelpAccept"));
            Set(help, "text_mesh_", TextChild("Text", root.transform));
            Set(help, "timings_", new UIHelp.Timings { Appear = 0.3f, Hide = 0.3f, TextSpeed = 40f });
        }

        static void BuildNotesUI(Transform ui)
        {
            // All of the notes screen's parts sit under NotesRoot, and the plain page and the
            // reports screen take UINotes's own ids as their object names.
            var notes = Obj("Notes", ui).AddComponent<UINotes>();
            notes.m_Timings = new UINotes.Timings { Show = 0.3f, Hide = 0.3f };
            notes.NotesRoot = Obj("Root", notes.transform);
            var root = notes.NotesRoot.transform;

            // NoteView's result is dropped here, while the report page below is kept in
            // reports.NormalNote.
            NoteView(Obj(UINotes.NormalNotesID, root));

            var reports = Obj(UINotes.ReportsID, root).AddComponent<UIInformes>();
            reports.Root = Obj("List", reports.transform);
            reports.ReportsParent = Obj("Reports", reports.Root.transform);
            // Makes Report1, Report2 and Report3 under Reports, each a text with a Selected image
            // under it.
            for (int i = 1; i <= 3; i++)
                ImageChild("Selected", TextChild("Report" + i, reports.ReportsParent.transform).transform);
            // The open report is shown beside the list, which is hidden meanwhile.
            reports.NormalNote = NoteView(Obj("Report", reports.transform, false));
            reports.m_Idiomatics = new UIInformes.Idiomatics { ReportTitle = "Report#.Title", ReportContent = "Report#.Content" };
        }

        /// <summary>A note page: its text and the arrow shown once the text is all out.</summary>
        static UINormalNote NoteView(GameObject go)
        {
            // The arrow is stored as its GameObject rather than as its Image.
            var note = go.AddComponent<UINormalNote>();
            note.Text = TextChild("Text", go.transform);
            note.DialogueArrow = ImageChild("Arrow", go.transform).gameObject;
            return note;
        }
    }
}
