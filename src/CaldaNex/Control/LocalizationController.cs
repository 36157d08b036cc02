/*
 * Wraps I2 Localization's LocalizationManager. On construction it registers itself as a parameter
 * manager, drops non-global sources, and subscribes to Google sheet updates and to a GameSparks
 * script message. Translations, term lists and flag sprites are resolved through the selected
 * source and a flag sprite atlas. A remote message clears IsInitialized while sources are
 * re-imported, and any Google update from the first source sets it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Interfaces;
using GameSparks.Api.Messages;
using I2.Loc;
using UnityEngine;
using Zenject;
#pragma warning disable 0649


namespace CaldaNex.Control
{
    public class LocalizationController : ILocalizationController, IGSInitialize, ILocalizationParamsManager
    {
        private readonly SignalBus _signalBus;

        private const string FlagTerm = "Flag";
        private VersionInformation _vInfo;
        private string _currentSource;

        private LanguageSourceData _currentLanguageSource;

        public string CurrentLanguage
        {
            get => LocalizationManager.CurrentLanguage;
            // An unknown language name is ignored by assigning the current language back to
            // itself.
            set => LocalizationManager.CurrentLanguage = Languages.Contains(value) ? value : LocalizationManager.CurrentLanguage;
        }

        public string CurrentSource
        {
            get => _currentSource;
            set
            {
                // Falls back to the first source name, or null when there is none, and refreshes
                // the source that GetTermsList reads.
                _currentSource = Sources.Contains(value) ? value : Sources.FirstOrDefault();
                _currentLanguageSource = GetCurrentSource();
            }
        }

        public string CurrentGoogleSheetName
        {
            get
            {
                if (_vInfo == null)
                {
                    // Loaded on first use and kept for later reads.
                    _vInfo = Resources.Load("VersionInformation") as VersionInformation;
                }
                string currentBranch = _vInfo.Branch.ToLower();
                string termName = "locaVersion_" + currentBranch;
                var version = RemoteSettings.GetString(termName, string.Empty);
                // For branch "Main" with remote value "12", the key is "locaVersion_main" and the
                // result is the first sheet name, a space and "12". A missing remote value leaves
                // a trailing space.
                return LocalizationManager.Sources.FirstOrDefault()?.Google_SpreadsheetName + " " + version;
            }
        }

        public string CurrentVersion => GetCurrentSource()?.Google_LastUpdatedVersion;
        
        public IEnumerable<string> Sources => LocalizationManager.Sources.Select(x => x.Google_SpreadsheetName);
        public IEnumerable<string> Languages => LocalizationManager.GetAllLanguages(true);
        /// <summary>
        /// The "Flag" term is translated for the current language, and its text names the sprite to
        /// take from the flag atlas.
        /// </summary>
        public Sprite CurrentFlag => _flags.GetSprite(GetTranslation(FlagTerm));

        private string lastRemoteVersion;

        private UnityEngine.U2D.SpriteAtlas _flags;

        [Inject]
        public LocalizationController(SignalBus signalBus)
        {
            _signalBus = signalBus;

            // Publishes this instance through a static field on LocalizationExtension.
            LocalizationExtension._localizationController = this;

            LocalizationManager.InitializeIfNeeded();
            
            // Checked so this manager is added only once; LocalizeAll then reapplies translations
            // with it in place.
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }

            CurrentSource = LocalizationManager.GlobalSources.FirstOrDefault();
            _flags = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Sheets/Flags");

            // Iterates a copy because RemoveSource changes Sources. Afterwards only global sources
            // remain, and the Sources[0] subscription below needs at least one of them.
            foreach (LanguageSourceData source in LocalizationManager.Sources.ToList())
            {
                if (!source.IsGlobalSource())
                    LocalizationManager.RemoveSource(source);
            }
            LocalizationManager.Sources[0].Event_OnSourceUpdateFromGoogle += OnEventOnSourceUpdateFromGoogle;

            ScriptMessage_LocaVersionUpdate_Message.Listener += RemoteSettingsOnUpdated;
        }

        private int sourcesLocalizing;

        private bool isRegistered;

        /// <summary>
        /// The message argument is optional, so this can also run without a message. IsInitialized
        /// stays false from the start of the re-import until it takes the result of UpdateSources.
        /// </summary>
        private void RemoteSettingsOnUpdated(ScriptMessage_LocaVersionUpdate_Message obj = null)
        {
            IsInitialized = false;

            LocalizationManager.Sources.ForEach(x =>
            {
                x.Import_Google(true);
            });
            var updated = LocalizationManager.UpdateSources();
            Debug.Log(string.Format("Loca updated after message: {0}", updated));
            IsInitialized = updated;
        }

        private void BindDebug()
        {
        }


        public string GetTranslation(string identifier, GameObject parent = null)
        {
            if (string.IsNullOrWhiteSpace(identifier))
                return null;
            
            return LocalizationManager.GetTermTranslation(identifier, true, 0, true, true, parent, null);
        }
        
        public string GetTranslation(string identifier, string category, GameObject parent = null)
        {
            // Joins category and term with a slash, so "Menu" and "Play" give "Menu/Play"; a blank
            // category uses the bare identifier.
            return GetTranslation(string.IsNullOrWhiteSpace(category) ? identifier : category + "/" + identifier,parent);
        }

        public string GetTerm(string identifier, string category)
        {
            // Builds the same key as the category overload of GetTranslation, without translating
            // it.
            return !string.IsNullOrWhiteSpace(category) ? category + "/" + identifier : identifier;
        }
        
        public Sprite GetFlag(string country)
        {
            return _flags.GetSprite(country);
        }

        private LanguageSourceData GetCurrentSource()
        {
            var index = LocalizationManager.Sources.FindIndex(x => x.Google_SpreadsheetName == CurrentSource);
            return index >= 0 ? LocalizationManager.Sources[index] : null;
        }
        
        #region IBox Stuff
        public List<string> GetTermsList(string identifier)
        {
            // Prefix match over the terms of the source last chosen through CurrentSource.
            return _currentLanguageSource.mTerms.Where(x => x.Term.StartsWith(identifier)).Select(y => y.Term).ToList();
        }

        public string GetParameterValue(string param)
        {
            // Only parameters that begin with a known term category are translated, as full terms;
            // any other parameter yields null.
            if (LocalizationManager.GetCategories().Any(param.StartsWith))
            {
                return GetTranslation(param);
            }
            return null;
        }

        #endregion
        /// <summary>
        /// Re-imports every source from Google and marks initialization done at once, without
        /// waiting for the update event.
        /// </summary>
        public void ResetCache()
        {
            LocalizationManager.Sources.ForEach(x =>
            {
                x.Import_Google(true);
            });

            IsInitialized = true;
        }

        #region Implementation of IGSInitialize

        public int Priority => Int32.MinValue;
        public bool IsInitialized { get; set; }
        public bool IsInitializing { get; set; }
        public bool IsBlocking => true;
        #endregion
        
        /// <summary>
        /// Only sets IsInitialized; the Google update event and the remote message also change this
        /// flag.
        /// </summary>
        public void Initialize()
        {
            BindDebug();
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
        }

        public void Initialize(bool force)
        {
            BindDebug();
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
        }
        
        /// <summary>
        /// Any update from Google ends initialization, whatever its arguments.
        /// </summary>
        private void OnEventOnSourceUpdateFromGoogle(LanguageSourceData arg1, bool arg2, string arg3)
        {
            IsInitialized = true;
            IsInitializing = false;
        }
    }
}
