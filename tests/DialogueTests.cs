/*
 * Each test drives the game through terminal commands sent with Type and key presses sent with
 * Press, then reads the printed [screen] lines. Each such line is the Screen prefix, a path under
 * Managers/UI and the text shown. Commands are made with Host.Scenes.Cmd and run with Exec, whose
 * callback marks the moment the command counts as done. A page of text needs one E to show it
 * whole and another to leave it. The translator tests call Translator.Instance directly and start
 * no game.
 */
using System.Collections.Generic;
using Ixralin;
using Ixralin.Commands;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Dialogues, choices, hints, notes and reports, and the translator rules their texts rest on.</summary>
    public class DialogueTests : GameTest
    {
        /// <summary>
        /// Prefix of every screen line for objects under Managers/UI; tests append the object's
        /// path and its text.
        /// </summary>
        const string Screen = "[screen] Managers/UI/";

        /// <summary>
        /// Sends the key through the terminal's key command, then lets the given game seconds pass
        /// so the UI reacts before the next assertion.
        /// </summary>
        static void Press(string key, float thenSeconds)
        {
            Type("key " + key);
            Seconds(thenSeconds);
        }

        [Fact]
        public void DialogShowsEachPageAndClosesAfterTheLast()
        {
            StartNewGame();
            Type("dialog @Captain Intro.1 Intro.2");
            // The page is typed out over time, so 0.4 seconds pass before its text is checked; the
            // second page is not shown yet.
            Seconds(0.4f);
            Assert.Contains(Screen + "Dialogue/NamedBox/Who: Captain", Output);
            Assert.Contains(Screen + "Dialogue/NamedBox/Text: Wake up, diver. The station is flooding.", Output);
            Assert.DoesNotContain("Find the maintenance key", Output);
            Press("E", 0.3f);   // the whole page at once
            Press("E", 0.4f);   // next page
            Assert.Contains(Screen + "Dialogue/NamedBox/Text: Find the maintenance key and get to the hatch.", Output);
            // Two more presses show the last page whole and leave it, after which the named box is
            // inactive.
            Press("E", 0.3f);
            Press("E", 0.3f);
            Assert.False(DialogueController.Instance.namedTextBox.gameObject.activeSelf);
        }

        [Fact]
        public void ShowDialogCommandFinishesWhenTheDialogueCloses()
        {
            StartNewGame();
            var talk = Host.Scenes.Cmd<CmdShowDialog>(null, "Talk");
            talk.phraseKey.Set("Intro.2");
            var next = Host.Scenes.Cmd<CmdShowDialog>(null, "Next");
            next.phraseKey.Set("Intro.1");
            bool done = false, next_done = false;
            // Its end opens the next dialogue, which stays open until it is closed in turn.
            talk.Exec(null, () => { done = true; next.Exec(null, () => next_done = true); });
            Seconds(0.4f);
            Assert.Contains(Screen + "Dialogue/Box/Text: Find the maintenance key and get to the hatch.", Output);
            Press("E", 0.3f);
            // One press only completes the page, so the command is not done yet.
            Assert.False(done);
            Press("E", 0.4f);
            // done turns true only when the second press leaves the page and the dialogue closes.
            Assert.True(done);
            Assert.Contains(Screen + "Dialogue/Box/Text: Wake up, diver. The station is flooding.", Output);
            Seconds(0.3f);
            Press("E", 0.3f);
            Assert.False(next_done);
            Press("E", 0.3f);
            Assert.True(next_done);
        }

        [Fact]
        public void ChoiceRunsTheChosenOption()
        {
            StartNewGame();
            var talk = Host.Scenes.Cmd<CmdShowDialog>(null, "Talk");
            talk.phraseKey.Set("Intro.2");
            var ask = Host.Scenes.Cmd<CmdShowChoice>(null, "Ask");
            ask.talkerKey.Set("Captain");
            ask.phraseKey.Set("Q.Door");
            // Only the second option is given a command: taking it runs the talk dialogue before
            // the choice ends.
            ask.onSecondOption.Set(talk);
            bool done = false;
            ask.Exec(null, () => done = true);
            Seconds(0.4f);
            // The opening press shows the question in full; the option lines are printed after the
            // wait.
            Press("E", 0.7f);
            Assert.Contains(Screen + "Dialogue/NamedChoiceBox/Text: Do you want to open the door?", Output);
            Assert.Contains(Screen + "Dialogue/Options/Option1: OK", Output);
            Assert.Contains(Screen + "Dialogue/Options/Option2: Cancel", Output);
            // S moves the selection from the first option to the second, and E takes it, printed
            // as Selection: 2.
            Press("S", 0.1f);
            Press("E", 0.6f);
            Assert.Contains("Selection: 2", Output);
            Assert.Contains(Screen + "Dialogue/Box/Text: Find the maintenance key and get to the hatch.", Output);
            Seconds(0.3f);
            // These presses close the talk page, and only then does the choice's own callback set
            // done.
            Press("E", 0.3f);
            Press("E", 0.3f);
            Assert.True(done);

            // The first option has no command: taking it ends the choice all the same.
            done = false;
            ask.Exec(null, () => done = true);
            Seconds(0.4f);
            Press("E", 0.7f);
            Press("E", 0.6f);
            Assert.Contains("Selection: 1", Output);
            Assert.True(done);

            // The terminal's choice takes talker@phrase; a second @ is refused with this message.
            Type("choice Captain@Q@Door");
            Assert.Contains("Wrong format! Too many @!", Output);
        }

        [Fact]
        public void DeathDuringAChoiceHidesItWithNoOptionTaken()
        {
            StartNewGame();
            Type("choice Captain@Q.Door");
            Seconds(0.4f);
            Press("E", 0.7f);
            Assert.Contains(Screen + "Dialogue/Options/Option1: OK", Output);
            // The player dies while the options are shown: the choice must close with no Error
            // line and no Selection printed.
            Type("die");
            Seconds(0.5f);
            Assert.DoesNotContain(OutputLines, l => l.StartsWith("Error"));
            Assert.False(DialogueController.Instance.choiceSelectBox.gameObject.activeSelf);
            Assert.False(DialogueController.Instance.namedChoiceTextBox.gameObject.activeSelf);
            Assert.DoesNotContain("Selection:", Output);
        }

        [Fact]
        public void TutoShowsTheHintAndHidesIt()
        {
            StartNewGame();
            // The first child of UIHelp's object is the box whose activeSelf tells whether the
            // hint is visible.
            var box = UIHelp.Instance.transform.GetChild(0).gameObject;
            Type("tuto Tuto.Light");
            Seconds(0.5f);
            Assert.Contains(Screen + "Help/Box/Text: Press F to switch the chest light on.", Output);
            Assert.True(box.activeSelf);
            // tuto with no key hides the hint again.
            Type("tuto");
            Seconds(0.5f);
            Assert.False(box.activeSelf);
        }

        [Fact]
        public void NotePausesTheGameUntilClosed()
        {
            StartNewGame();
            var read = Host.Scenes.Cmd<CmdShowNote>(null, "Read");
            read.noteContent.Set("ItemNote1.Content");
            bool done = false;
            read.Exec(null, () => done = true);
            Seconds(0.5f);
            Assert.Contains(Screen + "Notes/Root/NORMAL NOTE/Text: Day 12. The pumps failed again. The code of the lab door is 1234.", Output);
            Assert.False(UINotes.Instance.NotesRoot.transform.Find(UINotes.ReportsID).gameObject.activeSelf); // the other views stay hidden
            // While the note is open, game time stands still at a timeScale of 0; closing it with
            // X runs the callback and sets the scale back to 1.
            Assert.Equal(0f, Time.timeScale);
            Press("E", 0.1f);   // the whole text at once
            Press("X", 0.5f);
            Assert.True(done);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(UINotes.Instance.NotesRoot.activeSelf);
        }

        [Fact]
        public void ReportsListTheUnlockedOnesAndOpenTheChosen()
        {
            StartNewGame();
            const string Reports = Screen + "Notes/Root/INFORMES/";
            // Only report 2 is unlocked, so the list shows Report2 and leaves out the first
            // report.
            Type("getreport 2");
            Type("reports");
            Seconds(0.5f);
            Assert.Contains(Reports + "List/Reports/Report2: Report 2: The pumps", Output);
            Assert.DoesNotContain("Report 1: Arrival", Output);
            Press("X", 0.5f);
            Assert.False(UINotes.Instance.NotesRoot.activeSelf);

            // allreports unlocks every report; in the list, S then moves from Report1 to Report2,
            // whose text E opens.
            Type("allreports");
            Type("reports");
            Seconds(0.5f);
            Assert.Contains(Reports + "List/Reports/Report1: Report 1: Arrival", Output);
            Assert.Contains(Reports + "List/Reports/Report3: Report 3: Contact", Output);
            Press("S", 0.1f);
            Press("E", 0.2f);
            Assert.Contains(Reports + "Report/Text: Pump 3 is leaking. Sector 2 is being flooded.", Output);
            Assert.Equal(0f, Time.timeScale);
            // The first E completes the report's text; the next one leaves it.
            Press("E", 0.1f);
            Press("E", 0.4f);   // back to the list
            Press("X", 0.5f);
            Assert.False(UINotes.Instance.NotesRoot.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        // ---- the translator's rules ----------------------------------------------------------------------------

        [Fact]
        public void ParametersFillTheRuleWithTheirCount()
        {
            var t = Translator.Instance;
            // Parameters can ride in the key after $ signs: Ana and 20 fill the Msg.Oxygen rule.
            Assert.Equal("Ana has 20 oxygen left.", t["Msg.Oxygen$Ana$20"]);
            // A number argument picks the plural form: 3 gives the items sentence.
            Assert.Equal("You carry 3 items.", t["Msg.Items", 3]);
            // A list holding the single string 1 picks the singular form of the same rule.
            Assert.Equal("You carry one item.", t["Msg.Items", new List<string> { "1" }]);
        }

        [Fact]
        public void KeyWithNoRuleIsShownAsIs()
        {
            // An unknown key comes back unchanged, not as an error or an empty text.
            Assert.Equal("No.Such.Key", Translator.Instance["No.Such.Key"]);
        }

        [Fact]
        public void GlobalVariableInAPhraseIsReplacedByItsValue()
        {
            // The global is read at lookup time, so Ana appears in the phrase.
            GlobalVars.Set("PlayerName", "Ana");
            Assert.Equal("Hi Ana, welcome aboard.", Translator.Instance["Msg.Welcome"]);
            // After SetLanguage the same key gives the Spanish phrase, still with the variable
            // filled in.
            Translator.SetLanguage("Spanish");
            Assert.Equal("Hola Ana, bienvenido a bordo.", Translator.Instance["Msg.Welcome"]);
        }
    }
}
