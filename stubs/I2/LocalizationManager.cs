// Stand-in for I2 Localization's LocalizationManager: terms looked up in the registered language sources.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        private static readonly Regex Parameter = new Regex(@"\{\[(.*?)\]\}");
        private static readonly List<LanguageSourceData> SourceList = new List<LanguageSourceData>();
        private static readonly List<ILocalizationParamsManager> Managers = new List<ILocalizationParamsManager>();
        private static OnLocalizeCallback _onLocalize;
        private static string _currentLanguage;

        public static List<LanguageSourceData> Sources
        {
            get
            {
                CheckRun();
                return SourceList;
            }
        }

        /// <summary>Resources paths of the sources every scene shares.</summary>
        public static string[] GlobalSources = { "I2Languages" };

        public static List<ILocalizationParamsManager> ParamManagers
        {
            get
            {
                CheckRun();
                return Managers;
            }
        }

        public static event OnLocalizeCallback OnLocalizeEvent
        {
            add
            {
                CheckRun();
                _onLocalize += value;
            }
            remove { _onLocalize -= value; }
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return _currentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                // Only an exact language name from a source is accepted here, while I2 also
                // matches a language by its code or by a close variant of its name.
                if (string.IsNullOrEmpty(value) || value == _currentLanguage || !GetAllLanguages().Contains(value)) return;
                _currentLanguage = value;
                LocalizeAll(true);
            }
        }

        /// <summary>
        /// Loads the global sources from Resources (again when the start registered new ones) and
        /// picks a language: the system language when a source has it, else the first one.
        /// </summary>
        public static void InitializeIfNeeded()
        {
            UpdateSources();
            List<string> languages = GetAllLanguages();
            if (_currentLanguage != null && languages.Contains(_currentLanguage)) return;
            // No saved choice is read here, while I2 first restores the language it saved in an
            // earlier run and only then tries the system language.
            string system = Application.systemLanguage.ToString();
            _currentLanguage = languages.Contains(system) ? system : languages.FirstOrDefault();
        }

        /// <summary>Registers the global sources found in Resources; true when there is any source.</summary>
        public static bool UpdateSources()
        {
            foreach (string name in GlobalSources)
            {
                LanguageSourceAsset asset = Resources.Load<LanguageSourceAsset>(name);
                if (asset == null || asset.mSource == null || Sources.Contains(asset.mSource)) continue;
                Sources.RemoveAll(s => s.Global && s.Google_SpreadsheetName == asset.mSource.Google_SpreadsheetName);
                asset.mSource.Global = true;
                Sources.Add(asset.mSource);
            }
            return Sources.Count > 0;
        }

        public static void AddSource(LanguageSourceData source)
        {
            if (!Sources.Contains(source)) Sources.Add(source);
        }

        public static void RemoveSource(LanguageSourceData source)
        {
            Sources.Remove(source);
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            // SkipDisabled is ignored because no language can be disabled in this stub, while I2
            // leaves out disabled languages when it is true.
            return Sources.SelectMany(s => s.mLanguages).Select(l => l.Name).Distinct().ToList();
        }

        public static List<string> GetCategories()
        {
            InitializeIfNeeded();
            return Sources.SelectMany(s => s.GetCategories()).Distinct().ToList();
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            TryGetTranslation(Term, out string translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
            return translation;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
        }

        /// <summary>The first source holding the term with a non-empty text in the language answers; else false and null.</summary>
        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term)) return false;
            InitializeIfNeeded();
            string language = overrideLanguage ?? _currentLanguage;
            foreach (LanguageSourceData source in Sources)
            {
                TermData term = source.GetTermData(Term);
                int index = source.GetLanguageIndex(language);
                if (term == null || index < 0 || index >= term.Languages.Length || string.IsNullOrEmpty(term.Languages[index])) continue;
                // FixForRTL, maxLineLengthForRTL and ignoreRTLnumbers are ignored, so the text
                // comes back as stored, while I2 reorders text in right-to-left languages when
                // FixForRTL is set.
                Translation = term.Languages[index];
                if (applyParameters) ApplyLocalizationParams(ref Translation, localParametersRoot);
                return true;
            }
            return false;
        }

        /// <summary>Replaces each {[NAME]} with the value the first global parameter manager gives; unknown ones stay.</summary>
        public static void ApplyLocalizationParams(ref string translation, bool allowLocalizedParameters = true)
        {
            ApplyLocalizationParams(ref translation, (GameObject)null, allowLocalizedParameters);
        }

        /// <summary>As above, asking the parameter managers on root (a Localize's object) before the global ones.</summary>
        public static void ApplyLocalizationParams(ref string translation, GameObject root, bool allowLocalizedParameters = true)
        {
            var managers = new List<ILocalizationParamsManager>();
            if (root != null) managers.AddRange(root.GetComponents<ILocalizationParamsManager>());
            managers.AddRange(ParamManagers);
            translation = Replace(translation, name =>
            {
                foreach (ILocalizationParamsManager manager in managers)
                {
                    string value = manager.GetParameterValue(name);
                    if (value != null) return value;
                }
                return null;
            });
        }

        /// <summary>Replaces each {[NAME]} with the given value of that name; unknown ones stay.</summary>
        public static void ApplyLocalizationParams(ref string translation, Dictionary<string, object> parameters, bool allowLocalizedParameters = true)
        {
            translation = Replace(translation, name => parameters != null && parameters.TryGetValue(name, out object value) ? value?.ToString() : null);
        }

        private static string Replace(string translation, System.Func<string, string> valueOf)
        {
            if (string.IsNullOrEmpty(translation)) return translation;
            return Parameter.Replace(translation, m => valueOf(m.Groups[1].Value) ?? m.Value);
        }

        /// <summary>Localizes every Localize component in the scenes again, then tells OnLocalizeEvent's listeners.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize localize in Object.FindObjectsOfType<Localize>()) localize.OnLocalize(Force);
            _onLocalize?.Invoke();
        }

        /// <summary>What a player run registered (sources, parameter managers, listeners, the language) goes with it.</summary>
        private static void CheckRun()
        {
            if (_hooked) return;
            _hooked = true;
            Engine.Resetting += () =>
            {
                SourceList.Clear();
                Managers.Clear();
                _onLocalize = null;
                _currentLanguage = null;
            };
        }

        private static bool _hooked;
    }
}
