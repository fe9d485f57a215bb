/*
 * Translates a TextMeshProUGUI label by using its text as a lookup key into Translator.Instance.
 * Awake captures the initial text as both the current source and the original. Each enable
 * translates again from the source, and Retranslate adopts the displayed text as the new source.
 * OnGUIPlaying draws immediate-mode controls to inspect and drive these steps.
 */
using UnityEngine;

namespace Ixralin
{
    [RequireComponent(typeof(TMPro.TextMeshProUGUI))]
    public class TextMeshProTranslator : MonoBehaviour
    {
        TMPro.TextMeshProUGUI text_mesh_;
        string source_text_;
        string original_source_text_;

        private void Awake()
        {
            text_mesh_ = GetComponent<TMPro.TextMeshProUGUI>();
            // Both fields start from the authored text. The original is only ever assigned here,
            // so it is always available for recovery.
            original_source_text_ = source_text_ = text_mesh_.text;
        }

        private void OnEnable()
        {
            RefreshTranslation();
        }

        [ContextMenu("Translate from original")]
        public void RefreshTranslation()
        {
            text_mesh_.text = Translator.Instance[source_text_];
        }

        [ContextMenu("Change original from current")]
        public void Retranslate()
        {
            // After a refresh the label already shows a translation. For example, if key A is
            // displayed as B, Retranslate makes B the source and looks up B as a key.
            source_text_ = text_mesh_.text;
            RefreshTranslation();
        }

        public void OnGUIPlaying()
        {
            GUILayout.Label("Text source: " + source_text_);
            // GUILayout.Button returns true only on the click event. The else-if chain means at
            // most one action runs per call, and the method must be called from an OnGUI context.
            if (GUILayout.Button("Refresh translation"))
            {
                RefreshTranslation();
            }
            else if (GUILayout.Button("Retranslate (modifying text source)"))
            {
                Retranslate();
            }
            else if (GUILayout.Button("Recover Original Text"))
            {
                // Restores both the source and the displayed text to the original without
                // translating it.
                text_mesh_.text = source_text_ = original_source_text_;
            }
        }
    }
}
