using System.Collections.Generic;
using UnityEngine;
using InControl;
using Ixralin.TranslationCore;
using System;
using Ixralin.Inputs;

namespace Ixralin
{
    public class Translator : MonoBehaviour
    {
        [System.Serializable]
        struct InputNames
        {
            public string Keyboard;
            public string PlayStation;
            public string XBox;
            public string UnknownController;
        }

        public List<OriginalPhrases> phrases = new List<OriginalPhrases>();

        [SerializeField]
        InputNames input_names_;

        [SerializeField, ReadOnly]
        string language_ = null;
        public static string CurrentLanguage { get { return Instance.language_; } }

        [SerializeField, ReadOnly]
        string input_ = null;

        public static string CurrentInput { get { return Instance.input_; } }

        #region Translation Cores
        public Dictionary<string, ITranslatorCore> translator_cores_ = new Dictionary<string, ITranslatorCore>();

        public string this[string text]
        {
            get
            {
                return translator_cores_[language_].Translate(text);
            }
        }

        public string this[string text, List<string> parameters]
        {
            get
            {
                return translator_cores_[language_].TranslateWithParams(text, parameters);
            }
        }

        public string this[string text, object param]
        {
            get
            {
                return translator_cores_[language_].TranslateWithParams(text, new List<string>() { param.ToString() });
            }
        }

        public string this[string text, string param, object param1, object param2]
        {
            get
            {
                return translator_cores_[language_].TranslateWithParams(text, new List<string>() { param, param1.ToString(), param2.ToString() });
            }
        }
        #endregion

        #region Instance
        public static Translator Instance;
        #endregion Instance

        void Awake()
        {
            if (Instance) Destroy(Instance.gameObject);
            Instance = this;

            InitTranslatorCores();

            //This will probably need to be changed if we have more than one language from the start.
            language_ = phrases[0].language;
            input_ = input_names_.Keyboard;
        }

        void OnEnable()
        {
            InputManager.OnLastInputTypeChanged += OnLastInputTypeChanged;
        }

        void OnDisable()
        {
            InputManager.OnLastInputTypeChanged -= OnLastInputTypeChanged;
        }

        void OnLastInputTypeChanged(InputType inputType)
        {
            if (inputType == InputType.Keyboard)
            {
                input_ = input_names_.Keyboard;
            }
            else if (inputType == InputType.Controller)
            {
                string deviceName = InControl.InputManager.ActiveDevice.Name;
                if (deviceName.Contains("PlayStation"))
                {
                    input_ = input_names_.PlayStation;
                }
                else if (deviceName.Contains("XBox"))
                {
                    input_ = input_names_.XBox;
                }
                else
                {
                    input_ = input_names_.UnknownController;
                }
#if UNITY_EDITOR
                Debug.Log("Unity InControl controller: " + deviceName);
#endif
            }

            if (OnLanguageChanged != null)
                OnLanguageChanged();
        }

        public static void SetLanguage(string language)
        {
            Instance.language_ = language;
            if (Instance.OnLanguageChanged != null)
                Instance.OnLanguageChanged();
        }

        public static void SuscribeToLanguageChange(Action action)
        {
            Instance.OnLanguageChanged += action;
        }
        public static void UnsuscribeToLanguageChange(Action action)
        {
            Instance.OnLanguageChanged -= action;
        }
        public event Action OnLanguageChanged;

        void InitTranslatorCores()
        {
            translator_cores_.Clear();
            foreach (var phrase in phrases)
            {
                ITranslatorCore core = new TranslatorCore();
                foreach (var ph in phrase.phrases)
                {
                    core.AddRule(ph.key, ph.value);
                }
                translator_cores_.Add(phrase.language, core);
            }
        }
    }
}
