using FSG.iOSKeychain;
using CaldaNex.Data;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Servers;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using HeaderValues = CaldaNex.HeaderValues;

namespace CaldaNex.Control
{
    public class CharacterController : ICharacterController, IGSInitialize, IDisposable, ILocalizationParamsManager
    {
        private const string InstanceResetTimePersistentKey = "InstanceResetTime";

        public event EventHandler<string> OnSegmentSwitched;
        public event EventHandler OnCharacterChanged;
        public event EventHandler<double> OnSecondsToInstanceResetChanged;
        public event EventHandler OnInstanceReset;

        #region Public properties

        public Position LeaderboardPostion
        {
            get
            {
                var result = _characterData.LeaderboardPostion;
                if (result == null)
                {
                    result = new Position {Name = Name, Guard = GuardId, Pilot = PilotId, UserName = Name, PlayerId = Id, Average = 1f, Rank = -1};
                }

                return result;
            }
        }

        public LeaderboardHistory LeaderboardHistory => _characterData.LeaderboardHistory;
        public long Xp => _characterData.Xp;
        public long NextLevelRequiredXp => _characterData.NextLevelRequiredXp;
        public int MaxLevel => _characterData.MaxLevel;

        public int Rank
        {
            get => _characterData.Rank;
            set => _characterData.Rank = value;
        }

        public string Name => _characterData.Name;
        public string Id => _accountManagementController.Account.PlayerId;
        public float AvgStarRating => _characterData.AvgStarRating;
        public int PilotId => _characterData.PilotId;
        public int GuardId => _characterData.GuardId;
        public Team Team => _characterData.Team;
        public long CreatedDate => _characterData.CreatedDate;
        public long LastPlayDate => _characterData.LastPlayDate;
        public long Level => _characterData.Level;
        public int ClipsTotal => _characterData.ClipsTotal;
        public int MaxUnitPerSquad => _characterData.MaxUnitPerSquad;
        public int AvailableSquadsCount => _characterData.AvailableSquadsCount;
        public GSBalance Balances => _characterData.Balances;
        public ServerInfo InstanceInfo => _characterData.InstanceInfo;
        public long SecondsToInstanceReset { get; private set; }
        private Queue<CharacterLevelingMessagePayload> LevelMessages = new Queue<CharacterLevelingMessagePayload>();
        private Queue<string> LevelMessageTitles = new Queue<string>();
        public string NameWithoutNumber
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                    return Name;
                var hashIndex = Name.IndexOf('#');
                if (hashIndex <= 0)
                    return Name;
                return Name.Substring(0, hashIndex);
            }
        }

        #endregion

        #region Initialization

        [Inject]
        public CharacterController(
            IAccountManagementController accountManagementController,
            SignalBus signalBus,
            GamesparksController gamesparksController,
            FusionTimer timer
        )
        {
            _accountManagementController = accountManagementController;
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;

            _timer = timer;

            _characterData = new Character();
            _timer.OnTimerComplete += Timer_OnTimerComplete;
            _timer.OnTimerUpdated += Timer_OnTimerUpdated;
            _timer.UpdateFrequencyInSeconds = 1;
            _accountManagementController.OnCharactersUpdated += AccountManagementController_OnCharactersUpdated;
            OnSegmentSwitched += AccountManagementController_OnSegmentSwitched;
            _signalBus.Subscribe<BalanceTransactionSignal>(OnBalanceChanged);
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnLogout);
            _signalBus.Subscribe<RankChangeSignal>(OnRankChanged);
            _signalBus.Subscribe<SquadChangedSignal>(OnSquadChanged);
            _signalBus.Subscribe<CharacterLevelingMessagePayload>(OnPlayerLevel);
            _signalBus.Subscribe<CharacterRankChangedSignal>(OnCharacterRankChangedSignalReceived);
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        
        public void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                PlayerPrefs.SetInt(InstanceResetTimePersistentKey, (int) SecondsToInstanceReset);
                PlayerPrefs.Save();
            }
        }

        public void OnApplicationQuit()
        {
            PlayerPrefs.SetInt(InstanceResetTimePersistentKey, (int) SecondsToInstanceReset);
            PlayerPrefs.Save();
        }

        private void CompareBalance()
        {
            _gamesparksController.GetBalance(
                x =>
                {
                    CompareBalances(x.balance, Balances);
                },
                Currencies.Timer,
                0,
                null
            );
        }

        private void CompareBalances(GSBalance left, GSBalance right)
        {
            var res = left.Aggregate(
                string.Empty,
                (current, pair) =>
                    current + $"{pair.Key}={pair.Value} : {pair.Key}={(right.Keys.Any(x => x == pair.Key) ? right[pair.Key] : 0)}{Environment.NewLine}"
            );

            _signalBus.Fire(new NoticePopup.Signal(res, ButtonTextId.Ok));
        }

        private void OnSquadChanged(SquadChangedSignal squadChangedSignal)
        {
            if (_characterData == null)
            {
                Debug.LogError("Character Controller is not initialized. SCS.");
                return;
            }

            if (squadChangedSignal.Squad?.SignatureUnit != null)
            {
                _characterData.Update(squadChangedSignal.Squad.SignatureUnit);
            }
            var starsRatings = squadChangedSignal.Squad?.Units.Where(x => x != null && x.IsFullyEquipped && x.Locations != null && x.Locations.Count > 0).Select(x => x.StarRating).ToList();
            var avgStarRating = starsRatings == null || starsRatings?.Count == 0 ? 0 : starsRatings.Average();
            _characterData.Update(avgStarRating);
        }

        public void Update()
        {
            _gamesparksController.GetCharacterData(OnGetPlayerData, OnGetPlayerData, _accountManagementController.Account.PlayerDocument.ActiveInstance);
        }

        public void SetSecondsToInstanceReset(long value)
        {
            SecondsToInstanceReset = value;
            _timer.Terminate = false;
            _timer.SetTimer(value);
        }

        public void SyncCharacterData(CharacterData characterData)
        {
            _characterData.Update(characterData);
        }

        public void Dispose()
        {
            _characterData = new Character();
            IsInitialized = false;
            IsInitializing = false;
        }

        public void CheckBalance()
        {
            _gamesparksController.GetBalance(OnGetBalance);
        }

        private void AccountManagementController_OnSegmentSwitched(object sender, string s)
        {
            Update();
        }

        private void OnBalanceChanged(BalanceTransactionSignal balanceChangedSignal)
        {
            if (_characterData == null)
            {
                Debug.LogError("Character Controller is not initialized. OBC.");
                return;
            }

            if (balanceChangedSignal.AfterBalance != null)
            {
                var xp = _characterData.Xp;
                _characterData.Update(balanceChangedSignal.AfterBalance);
                if (xp != balanceChangedSignal.AfterBalance.Experience)
                {
                    _signalBus.Fire(new CharacterXpChangedSignal(balanceChangedSignal.AfterBalance.Experience - xp));
                }
            }
            else if (balanceChangedSignal.DeltaBalance != null)
            {
                _characterData.Update(_characterData.Balances + balanceChangedSignal.DeltaBalance);
                if (balanceChangedSignal.DeltaBalance.Experience != 0)
                {
                    _signalBus.Fire(new CharacterXpChangedSignal(balanceChangedSignal.DeltaBalance.Experience));
                }
            }

            _signalBus.Fire(new BalanceUpdatedSignal(_characterData.Balances));
            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPlayerLevel(CharacterLevelingMessagePayload data)
        {
            if (data == null)
                return;

            _characterData?.Update(data);            
            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
            _signalBus.Fire(new CharacterLeveledUpSignal(data.NewLevel, _characterData.Xp, data.NextLevelRequiredXP));
            _signalBus.Fire(new HeaderValues { Reload = true });
        }

        private void OnRankChanged(RankChangeSignal obj)
        {
            if (_characterData == null)
            {
                Debug.LogError("Character Controller is not initialized. RCS.");
                return;
            }

            _characterData.Update(obj.Position);
        }


        private void OnCharacterRankChangedSignalReceived(CharacterRankChangedSignal signal)
        {
            _characterData.Update(signal.Rank);
            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AccountManagementController_OnCharactersUpdated(object sender, CharacterOverview[] characterOverviews)
        {
            _characterData.Update(_accountManagementController.Account.CurrentInstance);
            _characterData.Update(_accountManagementController.Segments.FirstOrDefault(x => x.InstanceId.Equals(_characterData.ActiveInstance)));
            Update();
        }

        private void OnGetBalance(GetBalanceResponse obj)
        {
            if (_characterData == null)
            {
                Debug.LogError("Character Controller is not initialized. OBC.");
                return;
            }

            _characterData.Update(obj.balance);
            _signalBus.Fire(new BalanceUpdatedSignal(obj.balance));
            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnGetPlayerData(GetCharacterDataResponse obj)
        {
            if (_characterData == null)
            {
                Debug.LogError("Character Controller is not initialized. GPDR.");
                return;
            }

            _characterData.Update(obj.CharacterData);
            _characterData.Update(_accountManagementController.Account.CurrentInstance.InstanceInfo);
            SecondsToInstanceReset = obj.SecondsToInstanceReset;
            OnSecondsToInstanceResetChanged?.Invoke(this, obj.SecondsToInstanceReset);
            _timer.SetTimer(obj.SecondsToInstanceReset);

            if (PlayerPrefs.GetInt(InstanceResetTimePersistentKey) < obj.SecondsToInstanceReset)
            {
                OnInstanceReset?.Invoke(this, EventArgs.Empty);
            }

            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
            _signalBus.Fire(obj.CharacterData);
            IsInitializing = false;
            IsInitialized = true;
        }

        private void OnLogout(PlayerLoggedOutSignal obj)
        {
            if (PlayerPrefs.HasKey("popup_trigger"))
            {
                PlayerPrefs.DeleteKey("popup_trigger");
                PlayerPrefs.Save();
            }

            Dispose();
        }

        private void OnGetPlayerData(GSError obj)
        {
            _signalBus.Fire(new Toaster.Signal(obj));
            IsInitializing = false;
        }

        private void Timer_OnTimerComplete(object sender, TimerCompleteArgs args)
        {
            _timer.Terminate = true;
            OnInstanceReset?.Invoke(this, EventArgs.Empty);
        }

        private void Timer_OnTimerUpdated(string value, int seconds, bool completed)
        {
            SecondsToInstanceReset = seconds;
            
            OnSecondsToInstanceResetChanged?.Invoke(this, SecondsToInstanceReset);
        }
        #endregion

        #region Characters

        public void SetCharacterName(string username, Action<bool> completed)
        {
            if (string.IsNullOrEmpty(username))
            {
                _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.userName_empty, true));
                return;
            }

            if (!VerifyUsername(username))
            {
                return;
            }

            _gamesparksController.SetCharacterName(username, x =>
            {
                OnSetCharacterNameReceived(x);
                completed?.Invoke(true);
            }, error =>
            {
                _signalBus.Fire(new Toaster.Signal(error));
                completed?.Invoke(false);
            });
        }

        private void OnSetCharacterNameReceived(SetPlayerNameResponse obj)
        {
            Keychain.DeleteValue("AccountWithoutName");
            _characterData.Update(obj);
            OnCharacterChanged?.Invoke(this, EventArgs.Empty);
        }

        public void DeleteCharacter(string name, string instance)
        {
            _gamesparksController.DeleteCharacter(OnDeleteCharacter, OnDeleteCharacterError, name, instance);
        }

        public void CreateCharacter(string name, string instance)
        {
            if (string.IsNullOrEmpty(name))
            {
                _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.userName_empty, true));
                return;
            }

            if (!VerifyUsername(name))
            {
                return;
            }
            
            if (string.IsNullOrEmpty(instance))
            {
                _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.createCharacter_noInstance, true));
                return;
            }

            var instanceSeg = _accountManagementController.Segments.FirstOrDefault(x => instance.Contains(x.Segment))?.Segment;
            if (!string.IsNullOrWhiteSpace(instanceSeg))
            {
                instance = instanceSeg;
            }

            if (instance.Contains("#"))
            {
                instance = instance.Split('#').First();
                if (string.IsNullOrWhiteSpace(instance))
                {
                    _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.createCharacter, true));
                    return;
                }

                if (instance.StartsWith("ANDROID"))
                {
                    instance = instance.Replace("ANDROID", "");
                }

                if (instance.StartsWith("IOS"))
                {
                    instance = instance.Replace("IOS", "");
                }
            }
            
            _gamesparksController.CreateCharacter(x => OnCreateCharacter(x, instance), OnCreateCharacterError, name, instance);
        }

        public void SwitchCharacter(string instance)
        {
            _gamesparksController.SetActiveInstance(x => OnCharacterSwitched(x, instance), OnCharacterSwitchedError, instance);
        }

        private bool VerifyUsername(string name)
        {
            name = name.Trim();
            if (name.Length < 3)
            {
                _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.userName_short, true));
                return false;
            }

            if (name.Length > 13)
            {
                _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.userName_long, true));
                return false;
            }

            return true;
        }

        private void OnDeleteCharacterError(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error.Code, false));
        }

        private void OnDeleteCharacter(DeleteCharacterResponse obj)
        {
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Notices.deletedCharacter, false));
        }

        private void OnCreateCharacterError(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        private void OnCreateCharacter(CreateCharacterResponse obj, string instance)
        {
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Notices.createdCharacter, false));
            _signalBus.Fire(new ChangeViewSignal(States.AccountLoadData));
        }

        private void OnCharacterSwitchedError(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        private void OnCharacterSwitched(SetActiveInstanceResponse obj, string instance)
        {
            _accountManagementController.Account.PlayerDocument.ActiveInstance = instance;
            OnSegmentSwitched?.Invoke(this, instance);
        }

        #endregion

        #region IGSInitialize implementation

        public int Priority => 1;
        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;

        public void Initialize()
        {
            if (IsInitialized || IsInitializing || !_accountManagementController.IsInitialized)
            {
                return;
            }

            IsInitializing = true;
            _characterData.Update(_accountManagementController.Account.CurrentInstance);
            Update();
        }

        public void Initialize(bool force)
        {
            if (!force)
            {
                if (IsInitialized || IsInitializing)
                    return;
            }
            _characterData.Update(_accountManagementController.Account.CurrentInstance);

            IsInitializing = true;
            Update();
        }

        #endregion

        private readonly GamesparksController _gamesparksController;
        private readonly SignalBus _signalBus;
        private readonly IAccountManagementController _accountManagementController;

        private Character _characterData;

        private FusionTimer _timer;

        public string GetParameterValue(string param)
        {
            if (param.Equals("EMPTY"))
            {
                return String.Empty;
            }

            var result = string.Empty;
            if (this == null || _accountManagementController == null)
                return string.Empty;
            switch (param)
            {
                case "USER_ID":
                    result = Id;
                    break;
                case "PLAYER_NAME":
                    if (string.IsNullOrWhiteSpace(Name))
                        return string.Empty;
                    var hashIndex = Name?.IndexOf('#');
                    result = hashIndex.GetValueOrDefault(-1) > 0 ? Name.Substring(0, hashIndex.Value) : Name;
                    break;
                case "PLAYER_LEVEL":
                    result = Level.ToString();
                    break;
                case "PLAYER_EMAIL":
                    result = _accountManagementController?.Account?.PlayerDocument?.PlayerEmail?.Email;
                    break;
                case "PLAYER_INSTANCE":
                    result = InstanceInfo.InstanceId;
                    break;
                case "PLAYER_RANK":
                    result = Rank <= 0 ? "-" : Rank.ToString();
                    break;
                case "PLAYER_RANK_NAME":
                    result = Rank.ToString();
                    break;
                case "PLAYER_TEAM_NAME":
                    result = Team?.Name;
                    break;
                case "PLAYER_TEAM_NAME_SHORT":
                    result = Team?.Tag;
                    break;
                case "PLAYER_BALANCE_PREMIUM":
                    result = Balances.Sparks.ToString();
                    break;
                case "PLAYER_BALANCE_STANDARD":
                    result = Balances.Credits.ToString();
                    break;
                case "PLAYER_VIP":
                    result = 0.ToString();
                    break;
                case "PLAYER_STAR_RATING":
                    result = AvgStarRating.ToString("F2");
                    break;
            }

            if (!string.IsNullOrEmpty(result))
                return result;

            return string.Empty;
        }
  }
}
