// Stand-in for TextMesh Pro: TMP_Text keeps its text and colour; a text that changes while shown, or that becomes
// shown, prints one screen line; textInfo counts the characters without rich-text tags.
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
    }

    public class TMP_Text : MaskableGraphic
    {
        static readonly Regex s_Tag = new Regex(@"</?[A-Za-z#][^<>]*>");

        [SerializeField] protected string m_text = "";
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [System.NonSerialized] TMP_TextInfo m_textInfo;

        /// <summary>A different value while shown prints one screen line.</summary>
        public virtual string text
        {
            get => m_text;
            set
            {
                value = value ?? "";
                if (value == m_text) return;
                m_text = value;
                if (m_Shown) ScreenText.Print(this, m_text);
            }
        }

        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }

        /// <summary>Layout of the current text: the number of characters once rich-text tags are removed.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null) m_textInfo = new TMP_TextInfo(this);
                m_textInfo.characterCount = s_Tag.Replace(m_text ?? "", "").Length;
                return m_textInfo;
            }
        }

        /// <summary>Regenerates the layout; textInfo is always computed from the current text here.</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            _ = textInfo;
        }

        public void SetText(string sourceText) => text = sourceText;

        internal override void OnShown()
        {
            if (!string.IsNullOrEmpty(m_text)) ScreenText.Print(this, m_text);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
