/*
 * Keeps a TextMeshPro text showing the translation of the key held in IdiomaticText, and
 * translates again whenever the Translator reports a language change. Awake caches the text
 * component. Start does the first translation and subscribes, and OnDestroy drops the
 * subscription.
 */
using UnityEngine;

namespace Ixralin
{

    [RequireComponent(typeof(TMPro.TMP_Text))]
    public class TextMeshProIdiomatic : MonoBehaviour, IIdiomaticTextProvider
    {
        public IdiomaticText IdiomaticText;

        private TMPro.TMP_Text textMesh;

        private void Reset()
        {
            // Reset runs when the component is added or reset in the editor. It creates an
            // IdiomaticText bound to this provider.
            this.IdiomaticText = new IdiomaticText(this);
        }

        private void Awake()
        {
            textMesh = GetComponent<TMPro.TMP_Text>();
        }
        private void Start()
        {
            TranslateText();
            // Start runs after every Awake, so textMesh is already cached when the first
            // translation and the later callbacks run.
            Translator.SuscribeToLanguageChange(TranslateText);
        }

        private void TranslateText()
        {
            textMesh.text = Translator.Instance[IdiomaticText.key];
        }

        private void OnDestroy()
        {
            Translator.UnsuscribeToLanguageChange(TranslateText);
        }

        string IIdiomaticTextProvider.GetTextValue()
        {
            // These interface methods look up the component on each call instead of using the
            // cached field, so they do not depend on Awake having run.
            return GetComponent<TMPro.TMP_Text>().text;
        }

        void IIdiomaticTextProvider.SetTextValue(string text)
        {
            GetComponent<TMPro.TMP_Text>().text = text;
        }
    }
}
