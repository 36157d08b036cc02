/*
 * Drives the battle screen. It shows both sides' names, team tags and levels, a round label,
 * health bars and speed readouts, and wires the pause, play, speed, round and turn stepping, and
 * skip buttons to the playback controller. OnLoad subscribes UpdateInterface to
 * BattleInterfaceData signals and OnDispose unsubscribes it; each signal refreshes labels and bars
 * and fires tutorial hooks on hits. Application pause or focus loss sets a flag that Update turns
 * into the pause panel. Pooled FloatingText objects place an animated label over a world target,
 * styled by a FloatingTextType that FloatingTextVariables picks per shot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using CaldaNex.Data.Battle;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using CaldaNex.Control;
using CaldaNex.Signals;
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using CaldaNex.Components;
using TMPro;
using Sirenix.OdinInspector;

namespace CaldaNex.View.Battle
{
    /// <summary>
    /// All controllers it calls arrive through Construct, so injection must happen before any
    /// button handler, OnLoad or Update runs.
    /// </summary>
    public class BattleView : BaseView
    {
        // Labels

        public TMP_Dropdown battleDropdown;

        public Button loadButton;
        /// <summary>
        /// Shows the round one-based: UpdateRoundLabel adds 1 to the value it receives.
        /// </summary>
        public TMP_Text roundLabel;

        // Player Bar
        [SerializeField, TabGroup("Player Bar")] private TextMeshProUGUI _playerNameLabel;
        [SerializeField, TabGroup("Player Bar")] private TextMeshProUGUI _TeamLabel;
        [SerializeField, TabGroup("Player Bar")] private TextMeshProUGUI _playerLevelLabel;

        // Enemy Bar
        [SerializeField, TabGroup("Enemy Bar")] private TextMeshProUGUI _enemyNameLabel;
        [SerializeField, TabGroup("Enemy Bar")] private TextMeshProUGUI _enemyTeamLabel;
        [SerializeField, TabGroup("Enemy Bar")] private TextMeshProUGUI _enemyLevelLabel;
        /// <summary>
        /// Hidden by PopulateEnemyBar for PIBS challenges and shown otherwise, including when there
        /// is no challenge data.
        /// </summary>
        [SerializeField, TabGroup("Enemy Bar")] private GameObject _enemyLevelPanelGameObject;

        // Controls
        [SerializeField, TabGroup("Controls")] private Button _pauseButton;
        [SerializeField, TabGroup("Controls")] private Button _playButton;
        [SerializeField, TabGroup("Controls")] private Button _1xButton;
        [SerializeField, TabGroup("Controls")] private Button _2xButton;
        [SerializeField, TabGroup("Controls")] private Button _4xButton;

        /// <summary>
        /// Both speed labels are optional. UpdateInterface writes them only when assigned and when
        /// the signal carries the value, with one decimal: 2.5f gives "2.5" and 3f gives "3.0".
        /// </summary>
        public TMP_Text playerSpeed;
        public TMP_Text defenderSpeed;
        public UnitStatusCard playerHealthBar;
        public UnitStatusCard enemyHealthBar;

        /// <summary>
        /// Read inside Construct, so it must already hold its inspector value when injection runs;
        /// setting it later does not fill the dropdown.
        /// </summary>
        public bool isTestBattle;
        public GameObject pausePanel;

        /// <summary>
        /// When this list is non-null, OnLoad hands entries 0 and 1 to the controller as the
        /// attacking and defending cards, so it needs at least two entries.
        /// </summary>
        [TabGroup("Indicators")] public List<UnitStatusCard> indicators;
        [TabGroup("Indicators")] public GameObject overlayPanel;

        /// <summary>
        /// OnLoad copies both small-card lists to arrays under the same null check on indicators,
        /// so they must be non-null whenever indicators is.
        /// </summary>
        [TabGroup("Indicators")]
        public List<UnitStatusCard> smallGuardIndicatorsAttacker;
        [TabGroup("Indicators")] public List<UnitStatusCard> smallGuardIndicatorsDefender;

        #region Dependency Injection
        private IAudioController _audioController;
        private IBattleController _battleController;
        private IBattleResourceHandler _battleResourceHandler;
        private IBattlePlaybackController _battlePlaybackController;
        private ICharacterController _characterController;
        private ICoroutineController _coroutine;
        #endregion

        /// <summary>
        /// Set by OnApplicationPause and OnApplicationFocus and read each frame by Update. It goes
        /// back to false only when the app resumes or regains focus. While it stays true, hiding
        /// the pause panel lets Update show it and pause again on the next frame.
        /// </summary>
        private bool _isPaused = false;
        private SignalBus _signalBus;
        private HandheldActivityController _blockerController;
        private IAccountManagementController _accountManagementController;
        private IFTUEController _ftueController;

        /// <summary>
        /// Zenject method injection: stores every dependency, then fills the test dropdown if this
        /// is a test battle and the dropdown is assigned.
        /// </summary>
        [Inject]
        public void Construct(IBattleController aBattleController,
                              IBattlePlaybackController battlePlaybackController,
                              ICharacterController aCharacterController,
                              SignalBus signalBus, HandheldActivityController blocker,
                              ICoroutineController coroutine,
                              IBattleResourceHandler battleResourceHandler,
                              IAudioController audioController,
                              IAccountManagementController accountManagementController,
                              IFTUEController ftueController)
        {
            _ftueController = ftueController;
            _audioController = audioController;
            _battleResourceHandler = battleResourceHandler;
            _coroutine = coroutine;
            _blockerController = blocker;
            _signalBus = signalBus;
            _battlePlaybackController = battlePlaybackController;
            _battleController = aBattleController;
            _characterController = aCharacterController;
            _accountManagementController = accountManagementController;

            if (isTestBattle && battleDropdown != null)
            {
                PopulateBattleDropdown();
            }
        }

        /// <summary>
        /// While the blocker reports IsBlocking, pause changes leave the flag as it was.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (_blockerController.IsBlocking)
                return;
            _isPaused = pauseStatus;
        }

        /// <summary>
        /// Losing focus sets the pause flag and regaining it clears it, unless the blocker is
        /// blocking.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (_blockerController.IsBlocking)
                return;
            _isPaused = !hasFocus;
        }

        /// <summary>
        /// The activeInHierarchy check makes this fire once per pause: after the panel is shown,
        /// later frames skip it until the panel is hidden again.
        /// </summary>
        private void Update()
        {
            if (_isPaused && !pausePanel.activeInHierarchy)
            {
                pausePanel.SetActive(true);
                Pause();
            }
        }

        /// <summary>
        /// Resumes playback but leaves the pause and play buttons as Pause set them, with play
        /// visible.
        /// </summary>
        public void HidePauseMenu()
        {
            pausePanel.SetActive(false);
            _battlePlaybackController.Resume();
        }

        /// <summary>
        /// Hides the debug controls, starts the battle named by the selected option, then polls for
        /// its round data.
        /// </summary>
        public void Load()
        {
            battleDropdown.gameObject.SetActive(false);
            loadButton.gameObject.SetActive(false);
            _battleController.StartDebugBattle(battleDropdown.options[battleDropdown.value].text);
            StartCoroutine(WaitForBattleData());
        }

        /// <summary>
        /// Passes 0, 0 to the playback controller, then NormalSpeed sets 1x speed and shows the
        /// pause button.
        /// </summary>
        public void Play()
        {
            _battlePlaybackController.Play(0,0);
            NormalSpeed();
        }

        public void Pause()
        {
            _battlePlaybackController.Pause();
            _pauseButton.gameObject.SetActive(false);
            _playButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each step method first records the current round or turn as the starting point and sets
        /// DidSkip, then asks the controller to read the neighbouring round or turn.
        /// </summary>
        public void NextRound()
        {
            _battlePlaybackController.StartingRound = _battlePlaybackController.CurrentRound;
            _battlePlaybackController.DidSkip = true;
            _battlePlaybackController.ReadNextRound();
        }

        /// <summary>
        /// Same pattern as NextRound, but reads the previous round.
        /// </summary>
        public void PreviousRound()
        {
            _battlePlaybackController.StartingRound = _battlePlaybackController.CurrentRound;
            _battlePlaybackController.DidSkip = true;

            _battlePlaybackController.ReadPreviousRound();
        }

        /// <summary>
        /// Works on turns instead of rounds: CurrentTurn becomes StartingTurn before the next turn
        /// is read.
        /// </summary>
        public void NextTurn()
        {
            _battlePlaybackController.StartingTurn = _battlePlaybackController.CurrentTurn;
            _battlePlaybackController.DidSkip = true;

            _battlePlaybackController.ReadNextTurn();
        }

        /// <summary>
        /// Same as NextTurn, but reads the previous turn.
        /// </summary>
        public void PreviousTurn()
        {
            _battlePlaybackController.StartingTurn = _battlePlaybackController.CurrentTurn;
            _battlePlaybackController.DidSkip = true;

            _battlePlaybackController.ReadPreviousTurn();
        }

        /// <summary>
        /// Runs the controller's EndBattle coroutine, passing false, through the shared coroutine
        /// controller rather than this view's StartCoroutine.
        /// </summary>
        public void Skip()
        {
            _coroutine.RunCoroutine(_battlePlaybackController.EndBattle(false));
        }

        /// <summary>
        /// Each speed method resumes playback only when AutoPlay is off. It then sets both
        /// PlaybackSpeed and Time.timeScale to the same factor, so everything on scaled time also
        /// runs 1x, 2x or 4x faster.
        /// </summary>
        public void NormalSpeed()
        {
            if (!_battlePlaybackController.AutoPlay)
                _battlePlaybackController.Resume();
            _battlePlaybackController.PlaybackSpeed = 1f;
            Time.timeScale = 1f;

            _4xButton.gameObject.SetActive(false);
            _2xButton.gameObject.SetActive(false);
            _1xButton.gameObject.SetActive(true);

            _pauseButton.gameObject.SetActive(true);
            _playButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as NormalSpeed with factor 2; only the 2x button stays visible.
        /// </summary>
        public void DoubleSpeed()
        {
            if (!_battlePlaybackController.AutoPlay)
                _battlePlaybackController.Resume();
            _battlePlaybackController.PlaybackSpeed = 2f;
            Time.timeScale = 2f;
            _4xButton.gameObject.SetActive(false);
            _2xButton.gameObject.SetActive(true);
            _1xButton.gameObject.SetActive(false);

            _pauseButton.gameObject.SetActive(true);
            _playButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as NormalSpeed with factor 4; only the 4x button stays visible.
        /// </summary>
        public void QuadrupleSpeed()
        {
            if (!_battlePlaybackController.AutoPlay)
                _battlePlaybackController.Resume();
            _battlePlaybackController.PlaybackSpeed = 4f;
            Time.timeScale = 4f;

            _4xButton.gameObject.SetActive(true);
            _2xButton.gameObject.SetActive(false);
            _1xButton.gameObject.SetActive(false);

            _pauseButton.gameObject.SetActive(true);
            _playButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes OnLoad: unloads the battle and removes the signal handler. It also resets
        /// Time.timeScale, so a 2x or 4x setting does not carry over to the next screen.
        /// </summary>
        protected override void OnDispose()
        {
            Debug.Log("hit battle dispose");
            _battlePlaybackController.UnloadBattle();
            _signalBus.Unsubscribe<BattleInterfaceData>(UpdateInterface);
            Time.timeScale = 1f;
        }

        /// <summary>
        /// The bars are filled only when the first parameter is a BattleData, yet they read the
        /// battle controller's ChallengeData, not that object. The playback controller gets its
        /// status cards here, before the signal subscription, so the cards are set before any
        /// interface update is handled.
        /// </summary>
        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);

            BattleData battleData = parameters?.FirstOrDefault() as BattleData;
            if (battleData != null)
            {
                PopulatePlayerBar();
                PopulateEnemyBar();
            }
            

            if (indicators != null)
            {
                _battlePlaybackController.AttackingUnitStatusCard = indicators[0];
                _battlePlaybackController.DefendingUnitStatusCard = indicators[1];
                _battlePlaybackController.SmallAttackingUnitStatusCards = smallGuardIndicatorsAttacker.ToArray();
                _battlePlaybackController.SmallDefendingUnitStatusCards = smallGuardIndicatorsDefender.ToArray();
            }

            // Paired with the Unsubscribe in OnDispose; the handler stays registered for as long
            // as this view is loaded.
            _signalBus.Subscribe<BattleInterfaceData>(UpdateInterface);

            // Clears background music objects before starting the battle track, passing 1 and true
            // to PlayBackground.
            _audioController.ClearAudio<AudioBackgroundMusicObject>();
            _audioController.PlayBackground(1, true);
        }

        /// <summary>
        /// Handles one BattleInterfaceData signal. Every field is optional, and only the parts with
        /// values are applied.
        /// </summary>
        void UpdateInterface(BattleInterfaceData obj)
        {
            if (obj.Round.HasValue)
            {
                UpdateRoundLabel(obj.Round.Value);
            }

            // A signal carrying both TakingTeam and Damage counts as a hit. It fires only the
            // matching tutorial hook, Enemy_Hit or Player_Hit, and does not touch the health bars
            // in that call.
            if (obj.TakingTeam.HasValue && obj.Damage.HasValue)
            {
                if (obj.TakingTeam == TakingTeam.Enemy)
                {
                    _signalBus.Fire(new TutorialSignal(TutorialHooks.Enemy_Hit, true));
                }
                else
                {
                    _signalBus.Fire(new TutorialSignal(TutorialHooks.Player_Hit, true));
                }
            }
            else
            {
                // The bar value comes from the controller's current health, not from
                // obj.PlayerHealth. The signal only decides whether to update and supplies the
                // max, which may be null. Example: PlayerHealth 50 with PlayerCurrentHealth 40
                // shows 40.
                if (obj.PlayerHealth.HasValue || obj.MaxPlayerHealth.HasValue)
                {
                    playerHealthBar?.SetHealth(_battlePlaybackController.PlayerCurrentHealth, 0f, false, obj.MaxPlayerHealth, 0f);
                }
                if (obj.EnemyHealth.HasValue || obj.MaxEnemyHealth.HasValue)
                {
                    enemyHealthBar?.SetHealth(_battlePlaybackController.OpponentCurrentHealth, 0f, false, obj.MaxEnemyHealth, 0f);
                }
            }

            // Both bars are refilled from ChallengeData on every signal, whichever fields it
            // carried.
            PopulatePlayerBar();
            PopulateEnemyBar();

            if (playerSpeed && obj.PlayerSpeed.HasValue)
            {
                playerSpeed.text = obj.PlayerSpeed.Value.ToString("F1");
            }
            if (defenderSpeed && obj.EnemySpeed.HasValue)
            {
                defenderSpeed.text = obj.EnemySpeed.Value.ToString("F1");
            }
        }


        /// <summary>
        /// Polls once per frame until RoundsToParse is non-null. In test mode it then builds round
        /// and turn option lists in locals; the turn list reads round 0, so at least one round must
        /// exist. Finally it refreshes both bars.
        /// </summary>
        IEnumerator WaitForBattleData()
        {
            while (_battlePlaybackController.RoundsToParse == null)
                yield return null;

            if (isTestBattle)
            {
                List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

                for (int i = 0; i < _battlePlaybackController.RoundsToParse.Count; i++)
                {
                    options.Add(new TMP_Dropdown.OptionData(i.ToString()));
                }

                List<TMP_Dropdown.OptionData> turnOptions = new List<TMP_Dropdown.OptionData>();
                for (int i = 0; i < _battlePlaybackController.RoundsToParse[0].Turns.Count; i++)
                {
                    turnOptions.Add(new TMP_Dropdown.OptionData(i.ToString()));
                }
            }

            PopulatePlayerBar();
            PopulateEnemyBar();
        }

        /// <summary>
        /// Builds the turn options for the selected round, so the dropdown value must be a valid
        /// index into RoundsToParse.
        /// </summary>
        void OnRoundDropDownValueChanged(TMP_Dropdown aDrop)
        {
            var options = new List<TMP_Dropdown.OptionData>();
            for (int i = 0; i < _battlePlaybackController.RoundsToParse[aDrop.value].Turns.Count; i++)
            {
                options.Add(new TMP_Dropdown.OptionData(i.ToString()));
            }
        }

        /// <summary>
        /// Loads every asset under Resources/Battles and appends one option per asset name to the
        /// options the dropdown already has.
        /// </summary>
        void PopulateBattleDropdown()
        {
            var options = new List<TMP_Dropdown.OptionData>();

            Object[] files = Resources.LoadAll("Battles");

            if (files != null)
            {
                foreach (Object file in files)
                {
                    options.Add(new TMP_Dropdown.OptionData(file.name));
                }
            }

            battleDropdown.AddOptions(options);
        }

        /// <summary>
        /// Converts the zero-based round to the one shown on screen: 0 is displayed as "1".
        /// </summary>
        public void UpdateRoundLabel(int aVal)
        {
            aVal++;
            roundLabel.text = aVal.ToString();
        }

        /// <summary>
        /// With no ChallengeData the name and team get null text. The level comes from the
        /// account's PlayerLevel when there is no challenge or it is PIBS, and otherwise from the
        /// attacker's Level.
        /// </summary>
        void PopulatePlayerBar()
        {
            _playerNameLabel.text = _battleController.ChallengeData?.Attacker.NameWithoutNumber;
            _TeamLabel.text = _battleController.ChallengeData?.Attacker.Team?.Tag;

            _playerLevelLabel.text = _battleController.ChallengeData == null || _battleController.ChallengeData.IsPIBS ? _accountManagementController.Account.CurrentInstance.PlayerLevel.ToString() : _battleController.ChallengeData?.Attacker.Level.ToString();
        }

        /// <summary>
        /// For a PIBS challenge the level panel is hidden and the method returns before the level
        /// is written. In every other case, null ChallengeData included, the panel is shown with
        /// the defender's level, or null text.
        /// </summary>
        void PopulateEnemyBar()
        {
            _enemyNameLabel.text = _battleController.ChallengeData?.Defender.NameWithoutNumber;
            _enemyTeamLabel.text = _battleController.ChallengeData?.Defender.Team?.Tag;

            if (_battleController.ChallengeData != null && _battleController.ChallengeData.IsPIBS)
            {
                _enemyLevelPanelGameObject.SetActive(false);
                return;
            }

            _enemyLevelPanelGameObject.SetActive(true);
            _enemyLevelLabel.text = _battleController.ChallengeData?.Defender.Level.ToString();
        }

    }


    /// <summary>
    /// A pooled on-screen label. The pool calls Initialize through Reinitialize on each spawn and
    /// cleans up in OnDespawned. IsFinished is false while spawned and true once despawned.
    /// </summary>
    public class FloatingText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Animator _animator;

        private Camera _mainCamera;
        private FloatingText.Pool _pool;
        public bool IsFinished { get; private set; }

        private UnityEngine.Playables.PlayableGraph _playableGraph;

        [Inject]
        public void Construct(Pool pool)
        {
            _pool = pool;
            // Cached here, but Initialize reads Camera.main again on every spawn.
            _mainCamera = Camera.main;
        }

        /// <summary>
        /// Works from a fresh copy of the style asset, then reparents at unit scale, places itself
        /// in screen space, applies font settings, starts the clip and only then activates the
        /// object.
        /// </summary>
        public void Initialize(Transform parent, FloatingTextType floatingTextType, Transform targetTransform, string text)
        {
            FloatingTextType clonedFloatingTextType = floatingTextType.Copy();
            _mainCamera = Camera.main;

            transform.SetParent(parent);
            transform.localScale = Vector3.one;

            SetPosition(clonedFloatingTextType.OffsetX, clonedFloatingTextType.OffsetY, targetTransform.position);
            SetLabelProperties(clonedFloatingTextType, text);
            PlayAnimation(clonedFloatingTextType.AnimationClip);

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Replaces the text with an integer formatted by the localized balanceFormat string and
        /// plays the given clip again on the same animator.
        /// </summary>
        public void SetNewTextValue(int textValue, AnimationClip animationClip)
        { 
            _label.text = textValue.ToString(ScriptLocalization.Parameter.balanceFormat);
            PlayAnimation(animationClip);
        }

        /// <summary>
        /// Converts the target's world position to a screen point and adds a random offset within
        /// plus or minus each axis offset. With the default 10 and 10, the label lands up to 10
        /// units from the target in x and y.
        /// </summary>
        private void SetPosition(float offsetX, float offsetY, Vector3 position)
        {
            Vector3 randomOffset = new Vector3(Random.Range(-offsetX, offsetX), Random.Range(-offsetY, offsetY), 0);
            transform.position = _mainCamera.WorldToScreenPoint(position) + randomOffset;
        }

        /// <summary>
        /// Resets alpha to 1 on each use, so a label faded by its last animation starts fully
        /// visible.
        /// </summary>
        private void SetLabelProperties(FloatingTextType floatingTextType, string text)
        {
            _label.fontMaterial = floatingTextType.Material;
            _label.text = text;
            _label.alpha = 1f;
            _label.fontSize = floatingTextType.Size;
        }

        /// <summary>
        /// PlayClip builds a new PlayableGraph and stores it in _playableGraph; OnDespawned
        /// destroys the graph held there.
        /// </summary>
        private void PlayAnimation(AnimationClip animationClip)
        {
            UnityEngine.Playables.AnimationPlayableUtilities.PlayClip(_animator, animationClip, out _playableGraph);
        }

        /// <summary>
        /// Zenject pool whose four spawn arguments (parent, style, target, text) are forwarded to
        /// Initialize.
        /// </summary>
        public class Pool : MonoMemoryPool<Transform, FloatingTextType, Transform, string, FloatingText>
        {
            protected override void OnCreated(FloatingText item)
            {
                base.OnCreated(item);

                // Gives each created item a reference back to this pool.
                item._pool = this;
            }

            protected override void Reinitialize(Transform parent, FloatingTextType textType,
                Transform targetPosition, string text, FloatingText item)
            {
                base.Reinitialize(parent, textType, targetPosition, text, item);

                item.Initialize(parent, textType, targetPosition, text);
            }

            /// <summary>
            /// Clears IsFinished before the base spawn logic runs.
            /// </summary>
            protected override void OnSpawned(FloatingText item)
            {
                item.IsFinished = false;

                base.OnSpawned(item);
            }

            /// <summary>
            /// Destroys the animation graph, marks the item finished and stops its coroutines
            /// before the base despawn logic, then deactivates the object.
            /// </summary>
            protected override void OnDespawned(FloatingText item)
            {
                item._playableGraph.Destroy();
                item.IsFinished = true;
                item.StopAllCoroutines();

                base.OnDespawned(item);
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Style asset for one kind of floating text: clip, font material, random offset range (10 by
    /// default on each axis) and font size (36 by default).
    /// </summary>
    public class FloatingTextType : ScriptableObject
    {
        public AnimationClip AnimationClip;
        public Material Material;
        public float OffsetX = 10f;
        public float OffsetY = 10f;
        public int Size = 36;

        /// <summary>
        /// Instantiate on a ScriptableObject returns a new instance with the same field values, so
        /// the caller can read the copy while leaving the asset as it was.
        /// </summary>
        public FloatingTextType Copy()
        {
            return Instantiate(this);
        }
    }

    /// <summary>
    /// Maps shot data and other battle events to the floating text styles assigned in the
    /// inspector.
    /// </summary>
    public class FloatingTextVariables : ScriptableObject
    {
        [SerializeField, TabGroup("Standard Shot")] private FloatingTextType _floatingText_StandardShotCritical;
        [SerializeField, TabGroup("Standard Shot")] private FloatingTextType _floatingText_StandardShot0;
        [SerializeField, TabGroup("Standard Shot")] private FloatingTextType _floatingText_StandardShot1;
        [SerializeField, TabGroup("Standard Shot")] private FloatingTextType _floatingText_StandardShot2;

        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShotCritical;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot0;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot1;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot2;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot3;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot4;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot5;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot6;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot7;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot8;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot9;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot10;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot11;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot12;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot13;
        [SerializeField, TabGroup("Special Shot")] private FloatingTextType _floatingText_SpecialShot14;

        /// <summary>
        /// Each style in this group is returned unchanged by its own getter below.
        /// </summary>
        [SerializeField, TabGroup("Other")] private FloatingTextType _miss;
        [SerializeField, TabGroup("Other")] private FloatingTextType _dodge;
        [SerializeField, TabGroup("Other")] private FloatingTextType _collector;
        [SerializeField, TabGroup("Other")] private AnimationClip _collectorCollectAnimation;

        /// <summary>
        /// Critical is checked before Id, so any critical shot gets its type's critical style
        /// whatever its Id. Non-critical standard shots map Ids 0 to 2, and special shots map Ids 0
        /// to 14. Any other Id or shot type returns null, so callers must allow for null: a
        /// standard shot with Id 3 gets null.
        /// </summary>
        public FloatingTextType GetFloatingTextType(ShotData shotData)
        {
            if (shotData is StandardShotData)
            {
                if (shotData.IsCritical)
                    return _floatingText_StandardShotCritical;
                else
                {
                    switch (shotData.Id)
                    {
                        case 0:
                            return _floatingText_StandardShot0;
                        case 1:
                            return _floatingText_StandardShot1;
                        case 2:
                            return _floatingText_StandardShot2;
                    }
                }
            }
            else if (shotData is SpecialShotData)
            {
                if (shotData.IsCritical)
                    return _floatingText_SpecialShotCritical;
                else
                {
                    switch (shotData.Id)
                    {
                        case 0:
                            return _floatingText_SpecialShot0;
                        case 1:
                            return _floatingText_SpecialShot1;
                        case 2:
                            return _floatingText_SpecialShot2;
                        case 3:
                            return _floatingText_SpecialShot3;
                        case 4:
                            return _floatingText_SpecialShot4;
                        case 5:
                            return _floatingText_SpecialShot5;
                        case 6:
                            return _floatingText_SpecialShot6;
                        case 7:
                            return _floatingText_SpecialShot7;
                        case 8:
                            return _floatingText_SpecialShot8;
                        case 9:
                            return _floatingText_SpecialShot9;
                        case 10:
                            return _floatingText_SpecialShot10;
                        case 11:
                            return _floatingText_SpecialShot11;
                        case 12:
                            return _floatingText_SpecialShot12;
                        case 13:
                            return _floatingText_SpecialShot13;
                        case 14:
                            return _floatingText_SpecialShot14;
                    }
                }
            }

            return null;
        }

        public FloatingTextType GetMiss()
        {
            return _miss;
        }

        public FloatingTextType GetDodge()
        {
            return _dodge;
        }

        public FloatingTextType GetCollector()
        {
            return _collector;
        }

        public AnimationClip GetCollectorCollectAnimation()
        {
            return _collectorCollectAnimation;
        }
    }
}
