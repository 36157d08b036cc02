// Stand-in for I2 Localization's language sources (LanguageSourceData, TermData, LanguageData, LanguageSourceAsset).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    [Serializable]
    public class TermData
    {
        public string Term;

        /// <summary>One translation per language of the source, in the order of its mLanguages.</summary>
        public string[] Languages = new string[0];
    }

    /// <summary>The terms and languages of one source; the sources LocalizationManager holds are searched in order.</summary>
    [Serializable]
    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
        public string Google_SpreadsheetName = "";
        public string Google_LastUpdatedVersion = "";

        internal bool Global;

        /// <summary>(source, received new data, error message) once a Google update ends.</summary>
        public event Action<LanguageSourceData, bool, string> Event_OnSourceUpdateFromGoogle;

        /// <summary>True for a source loaded from Resources under one of LocalizationManager.GlobalSources.</summary>
        public bool IsGlobalSource()
        {
            return Global;
        }

        /// <summary>
        /// The terms come from a Google spreadsheet service that is not reachable here: the update
        /// ends at once with no new data, and the source keeps its terms.
        /// </summary>
        public void Import_Google(bool ForceUpdate)
        {
            Event_OnSourceUpdateFromGoogle?.Invoke(this, false, string.Empty);
        }

        public int GetLanguageIndex(string language)
        {
            return mLanguages.FindIndex(l => l.Name == language);
        }

        public TermData GetTermData(string term)
        {
            return mTerms.Find(t => t.Term == term);
        }

        /// <summary>A term's category is its path before the last '/', e.g. "Interface/Settings" for "Interface/Settings/addAccount".</summary>
        public List<string> GetCategories()
        {
            return mTerms.Where(t => t.Term != null && t.Term.Contains('/'))
                .Select(t => t.Term.Substring(0, t.Term.LastIndexOf('/')))
                .Distinct()
                .ToList();
        }
    }

    /// <summary>A language source kept as an asset, e.g. the global source "I2Languages" under Resources.</summary>
    public class LanguageSourceAsset : ScriptableObject, ILanguageSource
    {
        public LanguageSourceData mSource = new LanguageSourceData();

        public LanguageSourceData SourceData
        {
            get { return mSource; }
            set { mSource = value; }
        }
    }
}
