/*
 * Runs on-screen dialogue and two-option choices as a state machine of nested state objects, one
 * per eState value, switched through SetState. Callers open a dialogue with ShowDialogue,
 * ShowChoice or ShowNamedChoice. These pick a text box through SelectText, fill its text and enter
 * ShowDialogue; the box grows and the text is typed out. Pages then move on to WaitSkip and
 * choices to the choice states, and both end in a hide state that shrinks the box and returns to
 * Idle. Player input and pausing are forbidden with this controller as the key while a dialogue is
 * up, and released as it closes. HideDialogue, also wired to player capture and death, asks the
 * current state to close early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;
using Ixralin;
using Ixralin.Inputs;
using Ixralin.Commands;

namespace Ixralin
{

public class DialogueController : MonoBehaviour, IForbidder
{
    /// <summary>
    /// Translation keys for the two option labels; a null, empty or whitespace key falls back to
    /// defaultChoiceKey1 or defaultChoiceKey2 in ShowChoiceInternal.
    /// </summary>
    [System.Serializable]
    public class ChoiceOptions
    {
        public string key1 = "";
        public string key2 = "";
    }


    /// <summary>
    /// Each value maps to one state object in the states table; Idle is the rest state between
    /// dialogues.
    /// </summary>
    private enum eState { Idle,
        ShowDialogue, TypeText, WaitSkip, HideDialogue,
        ShowChoiceOptions, WaitSelection, ChangeSelection, HideChoice
    }


    /// <summary>
    /// The delay per character is 1 / textSpeed, so the default 15 reveals one character about
    /// every 0.067 s and a 30-character page in about 2 s.
    /// </summary>
    [Tooltip("Characters per second")]
    public float textSpeed = 15;
    /// <summary>
    /// Seconds for the box to grow from scale 0 to 1; at 0.15 the scale rises by about 6.67 per
    /// second.
    /// </summary>
    [Range(0.001f, 0.2f)]
    public float openDialogDuration = 0.15f;
    /// <summary>
    /// Seconds for the shrink in HideDialogue; 0.08 gives about 12.5 scale units per second.
    /// </summary>
    public float closeDialogDuration = 0.08f;
    public string defaultChoiceKey1 = "Choice.Ok";
    public string defaultChoiceKey2 = "Choice.Cancel";
    [Range(0.001f, 1f)]
    public float showChoicesDuration = 0.5f;

    /// <summary>
    /// Box and mesh currently in use, set by SelectText; the states read and animate only these
    /// two.
    /// </summary>
    [ReadOnly]
    public Image textBox = null;
    [ReadOnly]
    public TextMeshProUGUI textMesh = null;

    public Image simpleTextBox = null;
    public TextMeshProUGUI simpleTextMesh = null;
    public Image namedTextBox = null;
    public TextMeshProUGUI namedTextMesh = null;
    public Image dialogueArrow = null;
    public TextMeshProUGUI whoDialogueTextMesh = null;

    public Image choiceTextBox = null;
    public TextMeshProUGUI choiceTextMesh = null;
    public Image namedChoiceTextBox = null;
    public TextMeshProUGUI namedChoiceTextMesh = null;
    public Image choiceSelectBox = null;
    public TextMeshProUGUI choiceTextMesh1 = null;
    public TextMeshProUGUI choiceTextMesh2 = null;
    public Image choiceHighlight1 = null;
    public Image choiceHighlight2 = null;
    public TextMeshProUGUI whoChoiceTextMesh = null;

    /// <summary>
    /// Commands run on a highlight change, on confirming a choice, and on leaving a page; the page
    /// command must call its completion callback before WaitSkip moves on.
    /// </summary>
    public Commands.CmdDefinition _onChoiceChanged;
    public Commands.CmdDefinition _onChoicePressed;
    public Commands.CmdDefinition _onDialogueNext;

    /// <summary>
    /// Latest controller to wake; Awake destroys the object of any earlier one.
    /// </summary>
    public static DialogueController Instance;


    /// <summary>
    /// Keys of pages still to show after the current one; ShowDialogue fills it and WaitSkip drains
    /// it one page at a time.
    /// </summary>
    private Queue<string> m_PendingPagesKeys = new Queue<string>();
    /// <summary>
    /// Decides where TypeText goes when typing ends: the choice options when true, WaitSkip when
    /// false.
    /// </summary>
    private bool mb_IsChoice = false;
    private Action m_OnCloseDialog = null;

    /// <summary>
    /// HideChoice invokes one of these, chosen by which highlight is active when the choice closes.
    /// </summary>
    private UnityEvent m_OnFirstChoice = null;
    private UnityEvent m_OnSecondChoice = null;

    private eState state = eState.Idle;
    /// <summary>
    /// One state object per eState, created with the controller and reused on every entry, so
    /// fields such as TypeText's character count live in that object.
    /// </summary>
    private Dictionary<eState, DCState> states = new Dictionary<eState, DCState>()
    {
        { eState.Idle, new StIdle() },
        { eState.ShowDialogue, new StShowDialogue() },
        { eState.TypeText, new StTypeText() },
        { eState.WaitSkip, new StWaitSkip() },
        { eState.HideDialogue, new StHideDialogue() },

        { eState.ShowChoiceOptions, new StShowChoiceOptions() },
        { eState.WaitSelection, new StWaitSelection() },
        { eState.ChangeSelection, new StChangeSelection() },
        { eState.HideChoice, new StHideChoice() },
    };

    /// <summary>
    /// Every box that SelectText may show; all but the selected one are deactivated.
    /// </summary>
    private List<Image> allTextBoxes = new List<Image>();


    private void Awake()
    {
        // A newer controller replaces an older one rather than being destroyed itself.
        if(Instance)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;

        // Boxes start hidden; the selected one is shown later by StShowDialogue, starting at scale
        // 0.
        allTextBoxes = new List<Image>() { simpleTextBox, namedTextBox, choiceTextBox, namedChoiceTextBox, choiceSelectBox };
        foreach(var tb in allTextBoxes)
        {
            if(tb != textBox)
            {
                tb.gameObject.SetActive(false);
            }
        }
        dialogueArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Translates and shows page_keys[0] at once and queues the rest; with keys A, B, C, A is shown
    /// while B and C wait in the queue. A blank who_key uses the simple box; any other uses the
    /// named box with the translated speaker name.
    /// </summary>
    public void ShowDialogue(string who_key, List<string> page_keys, Action onCloseDialog = null)
    {
        // An empty page list shows nothing and closes at once, leaving a running dialogue as it is.
        if(page_keys.Count == 0)
        {
            onCloseDialog?.Invoke();
            return;
        }
        mb_IsChoice = false;
        m_OnCloseDialog = onCloseDialog;

        // Drops pages left over from a dialogue this call replaces.
        m_PendingPagesKeys.Clear();
        for(int i=1; i < page_keys.Count; ++i)
        {
            m_PendingPagesKeys.Enqueue(page_keys[i]);
        }

        if(string.IsNullOrWhiteSpace(who_key))
        {
            ShowBasicDialogue(Translator.Instance[page_keys[0]]);
        }
        else
        {
            ShowNamedDialogue( Translator.Instance[who_key], Translator.Instance[page_keys[0]]);               
        }
    }

    /// <summary>
    /// Shows a translated question in the plain choice box; choices must be non-null, since
    /// ShowChoiceInternal reads its keys.
    /// </summary>
    public void ShowChoice(string key, UnityEvent onFirstChoice, UnityEvent onSecondChoice, ChoiceOptions choices)
    {
        SelectText(choiceTextBox, choiceTextMesh);
        ShowChoiceInternal(key, onFirstChoice, onSecondChoice, choices);
    }

    /// <summary>
    /// Like ShowChoice, but uses the named box and shows the speaker name translated from
    /// key_talker.
    /// </summary>
    public void ShowNamedChoice(string key_talker, string key, UnityEvent onFirstChoice, UnityEvent onSecondChoice, ChoiceOptions choices)
    {
        if(choices != null)
        {
            choiceTextMesh1.text = Translator.Instance[choices.key1];
            choiceTextMesh2.text = Translator.Instance[choices.key2];
        }

        SelectText(namedChoiceTextBox, namedChoiceTextMesh);
        whoChoiceTextMesh.text = Translator.Instance[key_talker];
        ShowChoiceInternal(key, onFirstChoice, onSecondChoice, choices);
    }


    /// <summary>
    /// Forwards to the current state's OnHideDialog: Idle and HideDialogue ignore the request, and
    /// every other state moves to HideDialogue.
    /// </summary>
    public void HideDialogue()
    {
        states[state].OnHideDialog(this);
    }


    protected void ShowNamedDialogue(string who, string text)
    {
        SelectText(namedTextBox, namedTextMesh);
        textMesh.text = text;
        whoDialogueTextMesh.text = who;
        SetState(eState.ShowDialogue);
    }

    protected void ShowBasicDialogue(string text)
    {
        SelectText(simpleTextBox, simpleTextMesh);
        textMesh.text = text;
        SetState(eState.ShowDialogue);
    }

    /// <summary>
    /// Only WaitSkip calls this, and only while the queue is non-empty; the box stays open at full
    /// scale, so ShowDialogue skips its grow loop and typing starts at once.
    /// </summary>
    protected void ShowNextPage()
    {
        string key = m_PendingPagesKeys.Dequeue();
        textMesh.text = Translator.Instance[key];
        SetState(eState.ShowDialogue);
    }

    /// <summary>
    /// Shared by both choice entry points; clearing m_OnCloseDialog means a choice closed early
    /// runs no close callback left from an earlier dialogue.
    /// </summary>
    protected void ShowChoiceInternal(string key, UnityEvent onFirstChoice, UnityEvent onSecondChoice, ChoiceOptions choices)
    {
        mb_IsChoice = true;
        m_OnCloseDialog = null;
        m_OnFirstChoice = onFirstChoice;
        m_OnSecondChoice = onSecondChoice;

        // A null, empty or whitespace key takes the default label.
        if (string.IsNullOrWhiteSpace(choices.key1))
        {
            choiceTextMesh1.text = Translator.Instance[defaultChoiceKey1];
        }
        else
        {
            choiceTextMesh1.text = Translator.Instance[choices.key1];
        }

        if(string.IsNullOrWhiteSpace(choices.key2))
        {
            choiceTextMesh2.text = Translator.Instance[defaultChoiceKey2];
        }
        else
        {
            choiceTextMesh2.text = Translator.Instance[choices.key2];
        }

        textMesh.text = Translator.Instance[key];
        SetState(eState.ShowDialogue);
    }

    /// <summary>
    /// Hides every other box but leaves the chosen one's active flag and scale alone, so a box that
    /// is already open stays open.
    /// </summary>
    private void SelectText(Image textBox, TextMeshProUGUI textMesh)
    {
        this.textBox = textBox;
        this.textMesh = textMesh;
        foreach (var tb in allTextBoxes)
        {
            if (tb != textBox)
            {
                tb.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves the old state, then enters the new one; a request for the current state does nothing,
    /// so a state cannot re-enter itself to restart.
    /// </summary>
    private void SetState(eState newState)
    {
        if (state == newState)
        {
            return;
        }

        if(states.ContainsKey(state))
        {
            states[state].Leave();
        }
        state = newState;
        if(states.ContainsKey(state))
        {
            states[state].Enter(this);
        }
    }

    /// <summary>
    /// Calls SetState after delay seconds, on a coroutine of this component.
    /// </summary>
    private void SetStateWithDelay(eState state, float delay)
    {
        StartCoroutine(SetStateWithDelayCoroutine(state, delay));
    }
    private IEnumerator SetStateWithDelayCoroutine(eState state, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetState(state);
    }


    /// <summary>
    /// Capture or death closes any open dialogue through HideDialogue; the handlers are removed on
    /// disable, so a disabled controller gets no calls.
    /// </summary>
    private void OnEnable()
    {
        Gamekit2D.PlayerCharacter.OnPlayerCaptured += HideDialogue;
        Gamekit2D.PlayerCharacter.OnPlayerDied += HideDialogue;
    }
    private void OnDisable()
    {
        Gamekit2D.PlayerCharacter.OnPlayerCaptured -= HideDialogue;
        Gamekit2D.PlayerCharacter.OnPlayerDied -= HideDialogue;
    }


    /// <summary>
    /// Base for all states; a hide request throws unless the state overrides OnHideDialog.
    /// </summary>
    private class DCState : MonoBehaviourState_OLD<DialogueController>
    {
        public virtual void OnHideDialog(DialogueController m)
        {
            throw new UnityException("OnHideDialog not supported on: " + m.state.ToString());
        }
    }
    private class StIdle : DCState
    {
        protected override void _Enter(DialogueController m)
        {
            // Releases this controller's hold on the pause button; the ?. skips the call when no
            // PauseManager exists.
            PauseManager.Instance?.PauseButton.Unforbid(m);
        }
        public override void OnHideDialog(DialogueController m)
        {
        }
    }
    /// <summary>
    /// Grows the box and blocks player input and pausing while the dialogue is up.
    /// </summary>
    private class StShowDialogue : DCState
    {
        protected override void _Enter(DialogueController m)
        {
            Gamekit2D.PlayerInput.Instance.Forbid(m, true);
            // Text starts fully hidden so that TypeText can reveal it.
            m.textMesh.maxVisibleCharacters = 0;
            // Only an inactive box is reset to scale 0; an already open box keeps scale 1, so the
            // loop below ends at once.
            if (!m.textBox.gameObject.activeSelf)
            {
                m.textBox.transform.localScale = Vector3.zero;
                m.textBox.gameObject.SetActive(true);
            }
            PauseManager.Instance?.ForbidPause(m);
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            // Scale grows by Time.deltaTime / openDialogDuration per frame, clamped at 1; at 60
            // fps with 0.15 s each frame adds about 0.11, so the box opens in about 9 frames.
            var openDialogSpeed = 1 / m.openDialogDuration;
            while (m.textBox.transform.localScale.x < 1)
            {
                var scale = Mathf.Min(1, m.textBox.transform.localScale.x + Time.deltaTime * openDialogSpeed);
                m.textBox.transform.localScale = scale * Vector3.one;
                yield return null;
            }

            m.SetState(eState.TypeText);
        }
        public override void OnHideDialog(DialogueController m)
        {
            m.SetState(eState.HideDialogue);
        }
    }
    /// <summary>
    /// Reveals the text one character at a time, or all at once when Accept is pressed.
    /// </summary>
    private class StTypeText : DCState
    {
        private int totalVisibleCharacters;

        /// <summary>
        /// ForceMeshUpdate makes textInfo count the characters of the text just set, before the
        /// first frame renders it.
        /// </summary>
        protected override void _Enter(DialogueController m)
        {
            m.textMesh.ForceMeshUpdate();
            var textInfo = m.textMesh.textInfo;
            totalVisibleCharacters = textInfo.characterCount;
        }

        /// <summary>
        /// Two routines are used here: _Update types the text and _Update2 lets Accept cut typing
        /// short, and both end in SetNextState.
        /// </summary>
        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Double;
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            int visibleCount = 0;
            while (visibleCount < totalVisibleCharacters)
            {
                yield return new WaitForSeconds(1 / m.textSpeed);
                m.textMesh.maxVisibleCharacters = ++visibleCount;
            }
            SetNextState(m);
        }
        protected override IEnumerator _Update2(DialogueController m)
        {
            // Accept is ignored for the first 0.2 s of typing.
            yield return new WaitForSeconds(0.2f);
            while (!UIInput.Instance.Accept.Down)
            {
                yield return null;
            }
            SetNextState(m);
        }
        private void SetNextState(DialogueController m)
        {
            // Shows every character whichever routine finished first, so a skip reveals the whole
            // page.
            m.textMesh.maxVisibleCharacters = totalVisibleCharacters;

            if(m.mb_IsChoice)
            {
                m.SetState(eState.ShowChoiceOptions);
            }
            else
            {
                m.SetState(eState.WaitSkip);
            }
        }
        public override void OnHideDialog(DialogueController m)
        {
            m.SetState(eState.HideDialogue);
        }
    }
    /// <summary>
    /// Shows the arrow and waits for Accept, then moves to the next page or closes.
    /// </summary>
    private class StWaitSkip : DCState
    {
        protected override void _Enter(DialogueController m)
        {
            m.dialogueArrow.gameObject.SetActive(true);
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            // The same 0.2 s delay applies before Accept counts.
            yield return new WaitForSeconds(0.2f);
            while (!UIInput.Instance.Accept.Down)
            {
                yield return null;
            }

            bool skipped = false;
            // The flag is set by the completion callback passed to the command, and WaitUntil
            // holds the page until that callback fires.
            m._onDialogueNext.ExecSafe(null, () => skipped = true);

            yield return new WaitUntil(()=>skipped);

            // An empty queue means the last page was shown, so the dialogue closes; otherwise the
            // next key is dequeued and shown.
            if (m.m_PendingPagesKeys.Count == 0)
            {
                m.SetState(eState.HideDialogue);
            }
            else
            {
                m.ShowNextPage();
            }
        }
        protected override void _Leave(DialogueController m)
        {
            // The arrow is hidden on every exit, including an early hide.
            m.dialogueArrow.gameObject.SetActive(false);
        }
        public override void OnHideDialog(DialogueController m)
        {
            m.SetState(eState.HideDialogue);
        }
    }
    /// <summary>
    /// Shrinks the box, then returns to Idle and runs the close callback.
    /// </summary>
    private class StHideDialogue : DCState
    {
        protected override IEnumerator _Update(DialogueController m)
        {
            // Scale falls by Time.deltaTime / closeDialogDuration per frame, clamped at 0; 0.08 s
            // takes about 5 frames at 60 fps.
            var closeDialogSpeed = 1 / m.closeDialogDuration;
            while (m.textBox.transform.localScale.x > 0)
            {
                var scale = Mathf.Max(0, m.textBox.transform.localScale.x - Time.deltaTime * closeDialogSpeed);
                m.textBox.transform.localScale = scale * Vector3.one;
                yield return null;
            }
            m.textBox.transform.localScale = Vector3.zero;
            m.textBox.gameObject.SetActive(false);

            m.SetState(eState.Idle);
            // Releases the player input forbidden in StShowDialogue.
            Gamekit2D.PlayerInput.Instance.Unforbid(m);

            // Invoked once Idle, so a callback that opens a new dialogue keeps it open.
            m.m_OnCloseDialog?.Invoke();
        }
        /// <summary>
        /// A second hide during the shrink is ignored.
        /// </summary>
        public override void OnHideDialog(DialogueController m)
        {
        }
    }


    /// <summary>
    /// A choice hidden by a death or capture closes as a dialogue does, with no option taken.
    /// </summary>
    private class DCChoiceState : DCState
    {
        public override void OnHideDialog(DialogueController m)
        {
            // The option box is hidden here, because HideDialogue only shrinks textBox.
            m.choiceSelectBox.gameObject.SetActive(false);
            m.SetState(eState.HideDialogue);
        }
    }
    /// <summary>
    /// Shows the option box with the first option highlighted, then waits showChoicesDuration
    /// before selection starts.
    /// </summary>
    private class StShowChoiceOptions : DCChoiceState
    {
        private float transition;

        protected override void _Enter(DialogueController m)
        {
            // transition restarts from 0 on every entry.
            transition = 0;
            // The first option starts selected; the selection is read later from which highlight
            // is active.
            m.choiceHighlight1.gameObject.SetActive(true);
            m.choiceHighlight1.color = Color.white;
            m.choiceHighlight2.gameObject.SetActive(false);
            m.choiceHighlight2.color = Color.clear;

            m.choiceSelectBox.gameObject.SetActive(true);
            m.choiceSelectBox.transform.localScale = Vector3.one;
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            // transition rises by Time.deltaTime / showChoicesDuration per frame, so the default
            // 0.5 s is about 30 frames at 60 fps.
            var openChoiceSpeed = 1 / m.showChoicesDuration;
            while (transition < 1)
            {
                transition += Time.deltaTime * openChoiceSpeed;
                transition = Mathf.Min(1, transition);
                yield return null;
            }
            m.SetState(eState.WaitSelection);
        }
        protected override void _Leave(DialogueController m)
        {
        }
    }
    /// <summary>
    /// Polls every frame until Accept is pressed or vertical input asks for the other option.
    /// </summary>
    private class StWaitSelection : DCChoiceState
    {
        protected override void _Enter(DialogueController m)
        {
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            bool vertical_move = false;
            bool action_pressed = false;
            while (!vertical_move && !action_pressed)
            {
                action_pressed = UIInput.Instance.Accept.Down;
                // Accept wins over vertical input on the same frame; movement under 0.1 in
                // magnitude counts as none.
                if(!action_pressed && Mathf.Abs(UIInput.Instance.Vertical.Value) > 0.1f)
                {
                    // Positive vertical input points at option 0 and any other input at option 1.
                    // For example, with option 0 selected, Vertical -0.5 gives 1 and moves the
                    // selection, while up input does nothing.
                    int vChoiceSelection = m.choiceHighlight1.gameObject.activeSelf ? 0 : 1;
                    int vInputSelection = UIInput.Instance.Vertical.Value > 0 ? 0 : 1;
                    if (vChoiceSelection != vInputSelection)
                    {
                        vertical_move = true;
                    }
                }
                yield return null;
            }

            if (action_pressed)
            {
                // The command runs before HideChoice, while the chosen highlight is still active.
                m._onChoicePressed.ExecSafe();
                m.SetState(eState.HideChoice);
            }
            else
            {
                m.SetState(eState.ChangeSelection);
            }
        }
        protected override void _Leave(DialogueController m)
        {
        }
    }
    /// <summary>
    /// Swaps which highlight is active, runs the change command, and goes straight back to
    /// WaitSelection.
    /// </summary>
    private class StChangeSelection : DCChoiceState
    {
        private Image prevImage;
        private Image nextImage;

        protected override void _Enter(DialogueController m)
        {
            if (m.choiceHighlight1.gameObject.activeSelf)
            {
                prevImage = m.choiceHighlight1;
                nextImage = m.choiceHighlight2;
            }
            else
            {
                prevImage = m.choiceHighlight2;
                nextImage = m.choiceHighlight1;
            }

            nextImage.gameObject.SetActive(true);
            prevImage.gameObject.SetActive(false);

            m._onChoiceChanged.ExecSafe();
        }

        protected override IEnumerator _Update(DialogueController m)
        {
            // Back in WaitSelection, the loop needs fresh input that differs from the new
            // selection before it moves again.
            m.SetState(eState.WaitSelection);
            yield return null;
        }
    }
    /// <summary>
    /// Shrinks the box at a fixed rate, then releases input, returns to Idle and runs the callback
    /// of the selected option.
    /// </summary>
    private class StHideChoice : DCChoiceState
    {
        protected override IEnumerator _Update(DialogueController m)
        {
            // Waits 0.1 s before the option box hides.
            yield return new WaitForSeconds(0.1f);
            m.choiceSelectBox.gameObject.SetActive(false);
            while (m.textBox.transform.localScale.x > 0)
            {
                // Scale drops by 3 per second with no clamp, so a full box closes in about 0.33 s;
                // scale is set to 0 after the loop.
                m.textBox.transform.localScale = (m.textBox.transform.localScale.x - Time.deltaTime * 3) * Vector3.one;
                yield return null;
            }
            m.textBox.transform.localScale = Vector3.zero;
            m.textBox.gameObject.SetActive(false);

            // Input is restored and Idle entered before the choice callback so the callback can
            // start new dialogue or movement.
            Gamekit2D.PlayerInput.Instance.Unforbid(m);
            m.SetState(eState.Idle);

            // The active highlight tells which option was chosen; ShowChoiceOptions resets both
            // highlights on the next choice.
            if (m.choiceHighlight1.gameObject.activeSelf)
            {
                Debug.Log("Selection: 1");
                m.m_OnFirstChoice?.Invoke();
            }
            else
            {
                Debug.Log("Selection: 2");
                m.m_OnSecondChoice?.Invoke();
            }
        }
    }
}

} //namespace Ixralin
