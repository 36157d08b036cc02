/*
 * Runs a squad formation screen over an additively loaded 3D scene. Loading is a chain: once the
 * scene is loaded and its FormationGrid found, it calculates unit stats, then requests pilot
 * positions, then requests grid info, and LoadGridObjects finally fills the side panel and, when a
 * battle reservation exists, the defender grid. Each frame, Update turns mouse or touch input into
 * a DragState machine. Clicks and drags go to the unit card or guard found by UI and physics
 * raycasts, while a horizontal drag over empty space pans between the player's side and the
 * opponent's, switching the header text and speed at the halfway point. Button visibility is
 * recomputed each frame from unsaved position changes and the reservation. In tutorial mode,
 * dragging stays blocked until enabled, and the squad is saved once the expected number of units
 * is placed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using CaldaNex.Components;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Common;
using static CaldaNex.Data.Equipment.GSItem;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.Util;
using MovementEffects;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
using Input = UnityEngine.Input;
using System;
using CaldaNex.Control;
using CaldaNex.UI.FTUE;

namespace CaldaNex.View.Formation
{
    /// <summary>
    /// Handlers and callbacks share the drag flags, the selected unit or guard, and CurrentPercent.
    /// Update is the only per-frame driver, and it calls ProcessTouchState before HandleInput, so a
    /// state set by the touch step is handled in the same frame.
    /// </summary>
    public class FormationView : BaseView
    {
        /// <summary>
        /// On release, SetStateMouseUp sets Clicked if no drag began and OnDragEnd otherwise. The
        /// matching handler then runs and always returns the state to None, except that OnDragBegin
        /// moves on to OnDrag.
        /// </summary>
        private enum DragState
        {
            None,
            Clicked,
            OnDragBegin,
            OnDrag,
            OnDragEnd
        }

        [TabGroup("Components")]
        public FormationSidePanel CurrentSquadUnitsPanel;
        [TabGroup("Components")]
        public TextMeshProUGUI CurrentSquadLabel;
        [TabGroup("Components")]
        public Button SaveButton;
        [TabGroup("Components")]
        public Button BattleButton;
        [TabGroup("Components")]
        public Button SimButton;
        [TabGroup("Components")]
        public Button DefButton;
        [TabGroup("Components")]
        public TextMeshProUGUI AttackerName;
        [TabGroup("Components")]
        public TextMeshProUGUI AttackerTeam;
        [TabGroup("Components")]
        public TextMeshProUGUI AttackerLevel;
        [TabGroup("Components")]
        public TextMeshProUGUI AttackerSpeed;
        [TabGroup("Components")]
        public Transform AttackerHeader;
        [TabGroup("Components")]
        public Animator SidebarAnimator;
        [TabGroup("Components")]
        public GameObject AttackerLevelPanelGameObject;

        /// <summary>
        /// True when there are unsaved placement changes or a reservation ID is set.
        /// ShowVerification uses the same reservation check to decide between the save prompt and
        /// the retreat prompt.
        /// </summary>
        protected override bool WaitForVerification =>
            _locationsChanged ||
            !string.IsNullOrEmpty(_battleController.BattleReservationData?.reservationID);
        private Squad CurrentSquad { get; set; }
        private Squad.Battle EnemySquad { get; set; }
        /// <summary>
        /// Filled by PopulateDefenderGrid. A non-empty list makes GetDefenderUnits return early, so
        /// reloading the grid after a squad change does not spawn the defenders twice.
        /// </summary>
        private List<GameObject> _defendingGuards = new List<GameObject>();
        private string EnemySpeed { get; set; }
        private FormationGrid Grid { get; set; }
        private GridInfo GridInfo { get; set; }
        /// <summary>
        /// Fixed buffer for Physics.RaycastNonAlloc in the per-frame drag raycast. Hits beyond its
        /// ten slots are not reported.
        /// </summary>
        private RaycastHit[] _hits = new RaycastHit[10];

        /// <summary>
        /// Checks the sidebar animator's current state on layer 0. IsHidden stops UpdateDragging
        /// from starting a pan.
        /// </summary>
        private bool IsHidden => SidebarAnimator.GetCurrentAnimatorStateInfo(0).IsName("FormationView_UnitCard_Hidden");
        private bool IsTiled => SidebarAnimator.GetCurrentAnimatorStateInfo(0).IsName("FormationView_UnitCard_Tiled");
        private bool IsList => SidebarAnimator.GetCurrentAnimatorStateInfo(0).IsName("FormationView_UnitCard_Extended");
        
        private IAudioController _audioController;
        private IAccountManagementController _accountManagementController;
        private ICharacterController _characterController;
        private IBattleResourceHandler _battleResourceHandler;
        private ISquadController _squadController;
        private ICoroutineController _coroutineController;
        private IBattleController _battleController;
        private IAssetController _assetController;
        private IGridController _gridController;
        private SignalBus _signalBus;
        private Touch _touch;
        private ICustomDragEventManager _eventManager;
        private Camera _camera;
        private bool _isDefenderInitialized;
        
        private IStatController _statController;
        private IGameItemController _gameItemController;
        private string typeOfFormation;
        private bool ShowingUnitPanel;
        private bool _locationsChanged;
        private bool _isMouseDown;
        private bool _isVerticalDrag;
        private bool _isItemDrag;
        private Vector3 _startPosition;
        private Vector3 _currentPosition;
        /// <summary>
        /// Starts at Vector3.one * 10000f (set in Construct). HandleOnDrag overwrites it on every
        /// frame with a physics hit, so while the pointer is over nothing the dragged item keeps
        /// receiving the last hit point.
        /// </summary>
        private Vector3 _lastValidDragPosition;
        private DragState draggingState;
        /// <summary>
        /// Pan position in 0..1, where values above 0.5 show the opponent. OldPercent is copied
        /// from it on each release, so the next drag continues from where the last one stopped.
        /// </summary>
        private float CurrentPercent = 0f;
        private float OldPercent = 0f;
        private bool _blockDragMovementAnimation;
        private bool _blockDragMovement;
        private bool _isDisplayingOpponent;
        private bool _updateSpeed;

        private StandaloneInputModuleCustom _mouseInput;

        [TabGroup("Drag Values")]
        public ScrollRect ScrollView;
        [TabGroup("Drag Values")]
        public float DragThresholdDistance = 25f;
        [TabGroup("Drag Values")]
        [Range(0.0f, 1.0f)]
        public float VerticalDragThreshold = 0.2f;
        [TabGroup("Drag Values")]
        public float VerticalScrollSpeed = 1.0f;

        private int _touchCount;
        private FormationPanelUnit _selectedUnit;
        private GuardInteractionHandler _selectedGuard;
        
        private Transform _baseGuardTransformCache;
        private bool swipedLeft;
        private bool _isPibs;
        private IFTUEController _ftueController;
        /// <summary>
        /// While true, ProcessFTUE does nothing else. It becomes false once the tutorial finger
        /// object has been activated, and it is never set back.
        /// </summary>
        private bool waitingForTutorialPlacementActivation = true;
        private bool placedUnitTrigger;
        private bool _draggingCoroutineRunning;

        #region Tutorial
        [TabGroup("Tutorial")]
        public RectTransform _fingerTransform;
        [TabGroup("Tutorial")]
        public RectTransform _battleFingerTransform;
        [TabGroup("Tutorial")]
        private bool _blockDragging;
        [TabGroup("Tutorial")]
        [SerializeField] private TutorialAnimationTriggerSelector _tutorialAnimation;
        #endregion

        /// <summary>
        /// Zenject injection entry point, called before OnLoad. It only stores the services and
        /// sets the initial drag position.
        /// </summary>
        [Inject]
        public void Construct(
            IAccountManagementController accountManagementController,
            ISquadController squadController,
            IBattleController battleController,
            IBattleResourceHandler battleResourceHandler,
            ICharacterController characterController,
            ICoroutineController coroutineController,
            IStatController statController,
            IGameItemController gameItemController,
            IAssetController assetController,
            ICustomDragEventManager eventManager,
            SignalBus signalBus,
            IAudioController audioController,
            IGridController gridController,
            IFTUEController ftueController
        )
        {
            _ftueController = ftueController;
            _audioController = audioController;
            _eventManager = eventManager;
            _signalBus = signalBus;
            _accountManagementController = accountManagementController;
            _gameItemController = gameItemController;
            _statController = statController;
            _coroutineController = coroutineController;
            _characterController = characterController;
            _battleResourceHandler = battleResourceHandler;
            _battleController = battleController;
            _squadController = squadController;
            _assetController = assetController;
            _gridController = gridController;
            _lastValidDragPosition = Vector3.one * 10000f;
        }

        /// <summary>
        /// Starts the async scene load with FindGridAndInitialize as its callback, then does all
        /// synchronous setup. The grid-dependent work therefore happens later, in that callback
        /// chain.
        /// </summary>
        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            CheckLoadFormation3DScene(FindGridAndInitialize);

            CurrentSquad = _squadController.CurrentSquad;
            if (_ftueController.TutorialIsInProgress)
            {
                _blockDragging = true;
                if (_ftueController.TutorialState == ETutorialState.Type)
                {
                    // Clearing Locations takes the tutorial's target unit off the grid: unit 0 in
                    // the Type state, unit 1 in FormationQuest. ProcessFTUE then waits for the
                    // placed-location count to reach 1 or 2.
                    if (CurrentSquad.Units.Count > 0)
                        CurrentSquad.Units[0].Locations.Clear();
                }

                else if (_ftueController.TutorialState == ETutorialState.FormationQuest && CurrentSquad.Units.Count > 1)
                    CurrentSquad.Units[1].Locations.Clear();
            }
            else
                _fingerTransform.gameObject.SetActive(false);
            
            _squadController.OnSquadChanged += SquadController_OnSquadChanged;
            _isDisplayingOpponent = false;
            // Only the first parameter is read. "ChallengeMission" sets both the opponent and
            // _isPibs flags, "Battle" sets only the opponent flag, and "Formation" or any other
            // string leaves both false.
            if (parameters != null && parameters[0] != null)
            {
                typeOfFormation = parameters[0] as string;
                switch (parameters[0] as string)
                {
                    case "Formation":
                        _isDisplayingOpponent = false;
                        break;
                    case "ChallengeMission":
                        _isDisplayingOpponent = true;
                        _isPibs = true;
                        break;                    
                    case "Battle":
                        _isDisplayingOpponent = true;
                        break;
                }
            }

            SaveButton.onClick.AddListener(SaveSquad);
            BattleButton.onClick.AddListener(SubmitBattleSquad);
            
            SimButton?.onClick.AddListener(SubmitBattleSquadForSimulation);

            // In opponent mode without PIBS the header starts on the challenge attacker; otherwise
            // it shows the player's own name, team and level.
            AttackerName.text = _isDisplayingOpponent && !_isPibs ? _battleController.ChallengeData.Attacker.NameWithoutNumber : _characterController.Name.RemoveAfterPound() ?? "";
            AttackerTeam.text = _isDisplayingOpponent && !_isPibs ? _battleController.ChallengeData?.Attacker.Team?.Tag : _accountManagementController.Account.CurrentInstance.Team?.Tag;
            
            if (!AttackerLevelPanelGameObject.activeInHierarchy)
                AttackerLevelPanelGameObject.SetActive(true);
            
            AttackerLevel.text = !_isDisplayingOpponent || _isPibs ? _accountManagementController.Account.CurrentInstance.PlayerLevel.ToString() : _battleController.ChallengeData?.Attacker.Level.ToString();
            // Paired with TryUnsubscribe in OnDispose. While a unit details popup is visible,
            // BlockMovement makes Update return at its first line.
            _signalBus.Subscribe<UnitDetailsPopup.StateSignal>(BlockMovement);
            // Grid may not be assigned yet at this point, in which case only the mode signal
            // fires. FindGridAndInitialize calls this again after Grid is set.
            ActivatePlacementMode();
            // Destroys SimButton on every load. Later SetButtonStates calls test SimButton with
            // Unity's null check and skip it once it is destroyed.
            HandleDebugButtons();
        }
        

        private int tryAmount = 0;

        /// <summary>
        /// Polls once per frame through RunNextFrame until the scene reports loaded. It then looks
        /// for the root object named "_root" and takes a FormationGrid from its children. If either
        /// is missing, Grid stays null and LoadGridObjects returns without initializing the panel.
        /// </summary>
        private void FindGridAndInitialize()
        {
            tryAmount++;
            Scene formationScene = SceneManager.GetSceneByBuildIndex(UnityConstants.Scenes.Formation3DScene);
            if (!formationScene.isLoaded)
            {
                _coroutineController.RunNextFrame(FindGridAndInitialize);
                return;
            }

            FormationGrid grid =
                formationScene.GetRootGameObjects().FirstOrDefault(x => x.name == "_root")
                    ?.GetComponentInChildren(typeof(FormationGrid)) as FormationGrid;

            Grid = grid;
            Grid?.ShowVirtualCameras();

            ActivatePlacementMode();
            // Each step calls the next only from its completion callback. A step that returns
            // early, for example because CurrentSquad has no units, ends the chain.
            CalculateStats(() =>
            {
                LoadPilotPositions(() =>
                {
                    _gridController?.GetGridInfo(0, LoadGridObjects);
                });
            });
        }
        
        /// <summary>
        /// Hides the virtual cameras before the grid object is destroyed. Default music is restored
        /// here only when there is no battle reservation. Finally the formation scene is unloaded.
        /// </summary>
        protected override void OnDispose()
        {
            // Grid may still be null when disposing before the scene found the grid.
            Grid?.HideVirtualCameras();
            _squadController.OnSquadChanged -= SquadController_OnSquadChanged;
            if (Grid != null)
                Destroy(Grid.gameObject);
            _battleResourceHandler.DisposeAllGuards();
            _signalBus.TryUnsubscribe<UnitDetailsPopup.StateSignal>(BlockMovement);
            if(_battleController.BattleReservationData == null)
                SetMusicDefault();
            SceneManager.UnloadSceneAsync(UnityConstants.Scenes.Formation3DScene);
            base.OnDispose();
        }

        /// <summary>
        /// Reports about the squad already shown, matched by Index, only clear the unsaved-changes
        /// flag. A different squad replaces CurrentSquad and reruns the stats → pilot positions →
        /// grid info chain for it.
        /// </summary>
        private void SquadController_OnSquadChanged(object sender, Squad e)
        {
            if (CurrentSquad != null && CurrentSquad.Index == e.Index)
            {
                _locationsChanged = false;
                return;
            }

            CurrentSquad = e;
            CalculateStats(() => LoadPilotPositions(() => { _gridController?.GetGridInfo(0, LoadGridObjects); }));
        }

        private void CalculateStats(System.Action onComplete)
        {
            // Unity's overloaded equality makes a destroyed view compare equal to null, so
            // callbacks that arrive after disposal stop here.
            if (this == null)
                return;
            
            if(CurrentSquad?.Units == null)
                return;
            
            _statController?.CalculateUnitsStats(CurrentSquad.Units, (x) =>
            {
                onComplete?.Invoke();
            });
        }
        /// <summary>
        /// Sends one entry per distinct pilot, all with grid ID 0. Units without a pilot or not
        /// fully equipped are skipped. For example, equipped units with pilot IDs 5, 5 and 7
        /// produce the list [5, 7]. A pilot whose Id is null is sent as 0 by GetValueOrDefault.
        /// </summary>
        private void LoadPilotPositions(System.Action onComplete)
        {
            if (this == null)
                return;
            if(CurrentSquad?.Units == null)
                return;
            
            List<PilotIdGridIdData> list = new List<PilotIdGridIdData>();
            for (int i = 0; i < CurrentSquad.Units.Count; i++)
            {
                if (CurrentSquad.Units[i].Pilot == null || !CurrentSquad.Units[i].IsFullyEquipped || 
                    list.Any(x => x.pilotID == CurrentSquad.Units[i].Pilot.Value.Id))
                    continue;

                list.Add(new PilotIdGridIdData() { gridID = 0, pilotID = CurrentSquad.Units[i].Pilot.Value.Id.GetValueOrDefault() });
            }

            _gameItemController?.GetPilotPositions(list, (x) =>
            {
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Final step of the load chain. The grid gets its info and computed positions before the
        /// side panel is initialized with it, and the change flags are reset because the squad has
        /// just been loaded from the controller.
        /// </summary>
        private void LoadGridObjects(GridInfo info)
        {
            Debug.Log("this is null?" + (this == null).ToString() + "  Grid is null?" + (Grid == null).ToString() + "  CurrentSquad null? " + (CurrentSquad == null));
            if (this == null)
                return;
            if (Grid == null)
                return;
            if (CurrentSquad == null)
                return;
            
            Grid.Info = info;
            Grid.CalculatePositions();
            
            CurrentSquadUnitsPanel.Initialize(CurrentSquad, Grid);
            
            _locationsChanged = false;
            CurrentSquadUnitsPanel.PositionModified = false;
            // Index is zero-based, so squad index 0 is shown as "1".
            CurrentSquadLabel.text = $"{CurrentSquad.Index + 1}";
            _coroutineController.RunCoroutine(WaitForStats());

            if (_battleController.BattleReservationData != null)
                GetDefenderUnits();
            
            // The Formation_Loaded tutorial hook fires on every load, including reloads after a
            // squad change.
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Formation_Loaded));
        }

        private void BlockMovement(UnitDetailsPopup.StateSignal signal)
        {
            _blockDragMovementAnimation = signal.IsVisible;
        }

        /// <summary>
        /// Blanks the speed label and waits one frame so the panel can start its stats request. It
        /// then waits until the panel stops requesting before showing the speed.
        /// </summary>
        private IEnumerator<float> WaitForStats()
        {
            AttackerSpeed.text = string.Empty;
            yield return Timing.WaitForOneFrame;
            while (CurrentSquadUnitsPanel != null && CurrentSquadUnitsPanel.IsRequestingStats)
            {
                yield return Timing.WaitForOneFrame;
            }

            if (CurrentSquadUnitsPanel != null)
            {
                if (AttackerSpeed == null)
                {
                    // With a reservation, loading stays incomplete here. GetDefenderUnits sets
                    // IsLoadingCompleted to true once the defender grid is populated.
                    IsLoadingCompleted = _battleController.BattleReservationData == null;
                    _audioController.ClearAudio<AudioBackgroundMusicObject>();
                    _audioController.PlayBackground(2);
                    yield break;
                }
                SetCurrentSpeed();
            }

            IsLoadingCompleted = _battleController.BattleReservationData == null;
            _audioController.ClearAudio<AudioBackgroundMusicObject>();
            _audioController.PlayBackground(2);
        }
        
        /// <summary>
        /// Populates the defender grid once and stores the enemy squad. EnemySpeed is the
        /// one-decimal sum of unit speeds; for example, 3.2 and 4.5 give "7.7".
        /// </summary>
        private void GetDefenderUnits()
        {
            if (_defendingGuards.Count > 0)
                return;
            
            _battleController.PopulateDefenderGrid(Grid, _defendingGuards, (x) =>
            {
                IsLoadingCompleted = true;
                EnemySquad = x;
                if (!x.isPIBS.GetValueOrDefault())
                {
                    _statController.CalculateUnitsStats(EnemySquad.units, (list) =>
                    {
                        EnemySpeed = list.Sum(y => y.stats?.speed ?? 0f).ToString("F1");
                        SetCurrentSpeed();
                    });
                }
                else
                {
                    // PIBS squads use the stats already on their units. If any unit has no Stats,
                    // the text becomes "???". This branch does not call SetCurrentSpeed, so the
                    // value appears on the next call.
                    EnemySpeed = x.units.TrueForAll(z => z.Stats != null)
                        ? x.units.Sum(y => y.Stats.speed.GetValueOrDefault()).ToString("F1")
                        : "???";
                }
            }, typeOfFormation);
        }

        /// <summary>
        /// Without a reservation ID the save prompt is shown, otherwise the retreat prompt. Both
        /// report through changeState.
        /// </summary>
        protected override void ShowVerification(Action<bool> changeState)
        {
            if (string.IsNullOrEmpty(_battleController.BattleReservationData?.reservationID))
            ShowSaveSquadNotice(changeState);
            else
            {
                ShowBattleReservationNotice(changeState);
            }
        }

        /// <summary>
        /// Yes saves and passes false, No passes true and restores the default music, and closing
        /// passes false. ChangeSquad forwards this value to ChangeSquadChallenge, so only No
        /// (discard) switches squads.
        /// </summary>
        private void ShowSaveSquadNotice(Action<bool> changeState)
        {
            NoticeButtonData yes = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Yes, () =>
            {
                SaveSquad();
                changeState?.Invoke(false);
            });
            NoticeButtonData no = NoticeButtonData.Factory.NegativeWithCrossSetup(ButtonTextId.No, () =>
            {
                changeState?.Invoke(true);
                SetMusicDefault();
            });
            
            NoticePopup.Signal signal = new NoticePopup.Signal(ScriptLocalization.Notices.saveConfirm, yes, no, () =>
            {
                changeState?.Invoke(false);
            }, false);
            _signalBus.Fire(signal);
        }

        private void SetMusicDefault()
        {
            _audioController.ClearAudio<AudioBackgroundMusicObject>();
            _audioController.PlayBackground(0);
        }

        /// <summary>
        /// Yes cancels the reserved battle, passes true and restores the default music. No and
        /// closing the popup both pass false.
        /// </summary>
        private void ShowBattleReservationNotice(Action<bool> changeState)
        {
            NoticeButtonData yes = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Yes, () =>
            {
                _battleController.CancelBattle();
                changeState?.Invoke(true);
                SetMusicDefault();
            });
            NoticeButtonData no = NoticeButtonData.Factory.NegativeWithCrossSetup(ButtonTextId.No, () =>
            {
                changeState?.Invoke(false);
            });
            NoticePopup.Signal signal = new NoticePopup.Signal(ScriptLocalization.Notices.retreateConfirm, yes, no, () =>
            {
                changeState?.Invoke(false);
            }, false);
            _signalBus.Fire(signal);
        }

        private void CheckLoadFormation3DScene(System.Action callback)
        {
            _assetController.LoadSceneAsync(UnityConstants.Scenes.Formation3DScene, true, true, callback);
        }

        private void SubmitBattleSquad()
        {
            _squadController.SubmitBattleSquad(CurrentSquad, SubmitBattleSquadCallback);
        }

        private void SubmitBattleSquadForSimulation()
        {
            _squadController.SubmitBattleSquad(CurrentSquad, SubmitBattleSquadForSimCallback);
        }

        /// <summary>
        /// The Start_Battle tutorial hook fires whether or not the submission succeeded. The battle
        /// is confirmed only when the squad was saved.
        /// </summary>
        private void SubmitBattleSquadCallback(bool saved)
        {
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Start_Battle, true));
            if (saved)
            {
                _battleController.ConfirmBattle();
            }
        }

        private void SubmitBattleSquadForSimCallback(bool saved)
        {
            if (saved)
            {
                _battleController.QuickBattle();
            }
        }

        /// <summary>
        /// The callback clears PositionModified whatever result it receives. _locationsChanged is
        /// cleared separately, by a same-index squad-changed event or by the next grid load.
        /// </summary>
        private void SaveSquad()
        {
            _squadController.SubmitTemplateSquad(CurrentSquad, (value) =>
            {
                CurrentSquadUnitsPanel.PositionModified = false;
            });
        }

        private void ChangeSquadChallenge(int id, bool change)
        {
            if (!change) 
                return;
            _squadController.ChangeSquad(id);
        }

        /// <summary>
        /// After the handler runs, the pointer position is stored so CameraFollowDragging can
        /// measure how far it moved from _startPosition.
        /// </summary>
        private void HandleInput()
        {
            switch (draggingState)
            {
                case DragState.Clicked:
                    HandleOnClicked();
                    break;
                case DragState.OnDragBegin:
                    HandleOnDragBegin();
                    break;
                case DragState.OnDrag:
                    HandleOnDrag();
                    break;
                case DragState.OnDragEnd:
                    HandleOnDragEnd();
                    break;
                case DragState.None:
                default:
                    break;
            }
            
            _currentPosition = Input.mousePosition;
        }
        
        /// <summary>
        /// For item drags, the target follows the first physics hit that is not a drag element. A
        /// dragged guard is hidden while the pointer is over nothing. The hovered tile and whether
        /// a unit card is under the pointer are passed along.
        /// </summary>
        private void HandleOnDrag()
        {
            if (_isItemDrag)
            {
                bool hitGraphic = false;
                RaycastHit hit;
                Tile tile;
                FormationPanelUnit hoverUnit;
                GetRaycastHits(out tile, out hoverUnit, out hit, out hitGraphic);
                ICustomDragEventElement target = _selectedUnit ?? _selectedGuard as ICustomDragEventElement;

                if (hit.transform != null && hit.transform.tag.Equals("FormationPlacementReset"))
                {
                    _selectedGuard?.gameObject?.SetActive(true);
                    _lastValidDragPosition = hit.point;
                }
                else if (hit.transform != null)
                {
                    _selectedGuard?.gameObject?.SetActive(true);
                    _lastValidDragPosition = hit.point;
                }
                else
                {
                    _selectedGuard?.gameObject?.SetActive(false);
                }

                target?.OnDrag(_lastValidDragPosition, tile, hoverUnit != null);
            }
            
            // Panning only starts when nothing is being dragged, the drag did not begin over a UI
            // graphic, and no pan coroutine is already running.
            if (!_blockDragMovementAnimation && _selectedUnit == null && _selectedGuard == null && !_draggingCoroutineRunning && !_blockDragMovement)
            {
                _coroutineController.RunCoroutine(UpdateDragging());
            }
        }

        /// <summary>
        /// The drop targets exclude the guard being dragged, so it is not counted as hovering over
        /// itself. Afterwards the panel's modified flag becomes the view's unsaved state and the
        /// speed is refreshed.
        /// </summary>
        private void HandleOnDragEnd()
        {
            if (_isItemDrag)
            {
                GetRaycastHits(out IEnumerable<ICustomDragEventElement> generic, out var hit, out var hitGraphic);
                Tile tile = (generic != null ? generic.FirstOrDefault(t => t is Tile) : null) as Tile;
                GuardInteractionHandler hoverGuard = generic.FirstOrDefault(g => g is GuardInteractionHandler && ((g as GuardInteractionHandler) != _selectedGuard)) as GuardInteractionHandler;
                FormationPanelUnit hoverUnit = generic.FirstOrDefault(g => g is FormationPanelUnit) as FormationPanelUnit;
                ICustomDragEventElement target = _selectedUnit ?? _selectedGuard as ICustomDragEventElement;
                target?.OnEndDrag(tile, hoverUnit, hoverGuard);
                
                _locationsChanged = CurrentSquadUnitsPanel.PositionModified;
                SetCurrentSpeed();
            }

            // Every path through here re-enables the scroll view, which HandleOnDragBegin disabled
            // for item drags. The explicit OnEndDrag call lets it finish its own drag.
            ScrollView.enabled = true;
            ScrollView.OnEndDrag(new PointerEventData(EventSystem.current));
            _isItemDrag = false;
            _isVerticalDrag = false;
            _selectedGuard = null;
            _selectedUnit = null;
            _blockDragMovementAnimation = false;
            _blockDragMovement = false;
            draggingState = DragState.None;
            
            if (Grid)
            {
                Grid.Reset();
            }
        }

        /// <summary>
        /// A unit card is preferred over a guard. Because &amp;&amp; binds tighter than ||, a card
        /// is rejected when it is placed, when it is not equipped, or when it is only partly
        /// equipped and the drag is horizontal. After a rejection the state is None, so the release
        /// is then handled as a click.
        /// </summary>
        private void HandleOnDragBegin()
        {
            GetRaycastHits(out IEnumerable<ICustomDragEventElement> generic, out var hit, out var hitGraphic);
            _selectedUnit = generic.FirstOrDefault(g => g is FormationPanelUnit) as FormationPanelUnit;
            if (_selectedUnit == null)
            {
                _selectedGuard = generic.FirstOrDefault(g => g is GuardInteractionHandler) as GuardInteractionHandler;
            }

            if (_selectedUnit)
            {
                if (_selectedUnit.IsPlaced || _selectedUnit.IsUnitNotEquipped || !_selectedUnit.IsUnitFullyEquipped && !_isVerticalDrag)
                {
                    _selectedUnit = null;
                    _selectedGuard = null;
                    draggingState = DragState.None;
                    return;
                }
            }
            else
            {
                // With no unit card under the pointer, the drag is always treated as an item drag,
                // whether or not a guard was found. With a null target, only panning has any
                // effect.
                _isVerticalDrag = false;
                _isItemDrag = true;
            }

            ICustomDragEventElement target = _selectedUnit ?? _selectedGuard as ICustomDragEventElement;
            
            if (_isItemDrag)
            {
                target?.OnBeginDrag(hit.transform != null ? hit.point : Vector3.one * 10000f);
                ScrollView.StopMovement();
                ScrollView.enabled = false;
            }

            // A drag that begins over a UI graphic does not pan the camera.
            _blockDragMovement = hitGraphic;
            draggingState = DragState.OnDrag;
        }

        /// <summary>
        /// Gives the click to the unit card under the pointer, or else to a guard, and resets all
        /// drag flags.
        /// </summary>
        private void HandleOnClicked()
        {
            GetRaycastHits(out IEnumerable<ICustomDragEventElement> generic, out var hit, out var hitGraphic);
            _selectedUnit = generic.FirstOrDefault(g => g is FormationPanelUnit) as FormationPanelUnit;
            if (_selectedUnit == null)
            {
                _selectedGuard = generic.FirstOrDefault(g => g is GuardInteractionHandler) as GuardInteractionHandler;
            }

            ICustomDragEventElement target = _selectedUnit ?? _selectedGuard as ICustomDragEventElement;
            
            target?.OnClicked();
            _isVerticalDrag = false;
            _isItemDrag = false;
            _blockDragMovementAnimation = false;
            _blockDragMovement = false;
            draggingState = DragState.None;
        }

        /// <summary>
        /// Gathers drag elements from both UI and physics raycasts. The UI raycast uses the input
        /// module's last pointer event for the first touch's finger, or -1 for the mouse. With a
        /// mouse, a vertical drag tests at the press position, while a touch always uses the
        /// current touch position.
        /// </summary>
        private void GetRaycastHits(out IEnumerable<ICustomDragEventElement> elements, out RaycastHit rayHit, out bool hitGraphic)
        {
            int touchCount = Input.touchCount;
            int fingerID = -1;
            Vector3 pointerPosition = _isVerticalDrag ? _startPosition : Input.mousePosition;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                fingerID = touch.fingerId;
                pointerPosition = touch.position;
            }

            if (_mouseInput == null)
            {
                _mouseInput = EventSystem.current.GetComponent<StandaloneInputModuleCustom>();
            }
            PointerEventData lastPointerEventDataPublic = _mouseInput?.GetLastPointerEventDataPublic(fingerID);
            List<RaycastResult> uiHits = new List<RaycastResult>();
            if (lastPointerEventDataPublic != null)
            {
                EventSystem.current.RaycastAll(lastPointerEventDataPublic, uiHits);    
            }
            
            
            List<ICustomDragEventElement> dragElements = new List<ICustomDragEventElement>();
            dragElements.AddRange(uiHits.Select(r => { return r.gameObject.GetComponent<ICustomDragEventElement>();}));
            hitGraphic = uiHits.Any(x => x.gameObject.GetComponent<Graphic>());
            
            if (_camera)
            {
                var raycast = Physics.RaycastAll(_camera.ScreenPointToRay(pointerPosition));
                RaycastHit hit = default(RaycastHit);
                bool gotHit = false;
                // Physics.RaycastAll returns hits unsorted, so rayHit is the first non-element hit
                // without a GuardObject in the order returned, not necessarily the nearest.
                raycast.ForEach(x =>
                {
                    if (x.transform != null)
                    {
                        var dragElement = x.transform.GetComponent<ICustomDragEventElement>();
                        if (dragElement != null)
                        {
                            dragElements.Add(dragElement);
                        }
                        else if(!gotHit && x.transform.GetComponent<GuardObject>() == null)
                        {
                            hit = x;
                            gotHit = true;
                        }
                    }
                });
                rayHit = hit;
            }
            else
                rayHit = default(RaycastHit);
            
            dragElements.RemoveAll(x => x == null);
            elements = dragElements;
        }

        /// <summary>
        /// Per-frame version used while dragging. It reuses the _hits buffer and resolves
        /// transforms through the drag event manager instead of GetComponent. It reports the first
        /// tile, the first unit card and the first other hit, skipping objects on layer 8.
        /// </summary>
        private void GetRaycastHits(out Tile tile, out FormationPanelUnit unit, out RaycastHit rayHit, out bool hitGraphic)
        {
            hitGraphic = false;
            int touchCount = Input.touchCount;
            int fingerID = -1;
            Vector3 pointerPosition = _isVerticalDrag ? _startPosition : Input.mousePosition;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                fingerID = touch.fingerId;
                pointerPosition = touch.position;
            }

            if (_mouseInput == null)
            {
                _mouseInput = EventSystem.current.GetComponent<StandaloneInputModuleCustom>();
            }

            PointerEventData lastPointerEventDataPublic = _mouseInput.GetLastPointerEventDataPublic(fingerID);
            List<RaycastResult> uiHits = new List<RaycastResult>();
            if (lastPointerEventDataPublic != null)
            {
                EventSystem.current.RaycastAll(lastPointerEventDataPublic, uiHits);    
            }
            
            for (int i = 0; i < uiHits.Count; i++)
            {
                hitGraphic = uiHits[i].isValid;
                if (hitGraphic)
                    break;
            }

            if (_camera != null)
            {
                var count = Physics.RaycastNonAlloc(_camera.ScreenPointToRay(pointerPosition), _hits);
                RaycastHit hit = default(RaycastHit);
                bool gotHit = false;
                Tile hitTile = null;
                FormationPanelUnit formationUnit = null;
                for (int i = 0; i < count; i++)
                {
                    var dragElement = _eventManager?.Find(_hits[i].transform);
                    if (dragElement != null)
                    {
                        if (hitTile == null && dragElement is Tile)
                        {
                            hitTile = dragElement as Tile;
                        }
                        else if (formationUnit == null && dragElement is FormationPanelUnit)
                        {
                            formationUnit = dragElement as FormationPanelUnit;
                        }
                    }
                    else if (!gotHit)
                    {
                        if (_hits[i].transform.gameObject.layer.Equals(8))
                            continue;
                        
                        hit = _hits[i];
                        gotHit = true;
                    }

                    // Stops scanning once a plain hit, a tile and a unit card have all been found.
                    if (gotHit && hitTile && formationUnit)
                        break;
                }
                
                tile = hitTile;
                unit = formationUnit;
                rayHit = hit;
            }
            else
            {
                rayHit = default(RaycastHit);
                tile = null;
                unit = null;
            }
        }

        /// <summary>
        /// Shows the player's speed while the pan position is at most 0.5 and the enemy's speed
        /// above that. For example, 0.5 shows the player's speed and 0.6 shows the enemy's. Before
        /// the defenders load, EnemySpeed is null and the label is blank.
        /// </summary>
        private void SetCurrentSpeed()
        {
            AttackerSpeed.text = CurrentPercent <= 0.5f ? CurrentSquadUnitsPanel.Speed.ToString("F1") : EnemySpeed;
            _updateSpeed = false;
        }

        /// <summary>
        /// Has no effect outside the tutorial. ProcessFTUE can block dragging again after
        /// placement.
        /// </summary>
        public void TutorialActivateUnitDrag(bool enableDrag)
        {
            if (!_ftueController.TutorialIsInProgress)
                return;
            
            _blockDragging = !enableDrag;
        }

        /// <summary>
        /// While a unit details popup is visible, input, button states and tutorial checks are all
        /// skipped. Input is handled only from the frame after the "MainMenuCamera" object has been
        /// found.
        /// </summary>
        public void Update()
        {
            if(_blockDragMovementAnimation)
                return;
            
            if(!_blockDragging)
                ProcessTouchState();

            if (_camera)
                HandleInput();
            else
                _camera = GameObject.Find("MainMenuCamera").GetComponent<Camera>();

            if (_updateSpeed)
                SetCurrentSpeed();

            ProcessFTUE();

            // Unsaved changes show only Save. A reservation without changes shows Battle and Sim.
            // Otherwise no button is shown.
            if (_locationsChanged)
            {
                SetButtonStates(true, false, false);
            }
            else if(_battleController.BattleReservationData != null)
            {
                SetButtonStates(false, true, true);
            }
            else
            {
                SetButtonStates(false, false, false);
            }
        }

        /// <summary>
        /// Calls SetActive only when the visibility differs. The Unity null checks skip buttons
        /// that have been destroyed.
        /// </summary>
        private void SetButtonStates(bool save, bool battle, bool sim)
        {
            if (SaveButton && SaveButton.gameObject.activeInHierarchy != save)
                SaveButton.gameObject.SetActive(save);
            if (BattleButton && BattleButton.gameObject.activeInHierarchy != battle)
                BattleButton.gameObject.SetActive(battle);
            if (SimButton && SimButton.gameObject.activeInHierarchy != sim)
                SimButton.gameObject.SetActive(sim);
        }

        
        /// <summary>
        /// Placement counts as done when the locations of fully equipped units add up exactly to
        /// the expected count: 1 in the Type state and 2 otherwise. For example, in FormationQuest,
        /// one location on each of units 0 and 1 gives 2.
        /// </summary>
        private void ProcessFTUE()
        {
            if(_ftueController.TutorialIsInProgress)
            {
                if(waitingForTutorialPlacementActivation)
                {
                    if (_fingerTransform.gameObject.activeInHierarchy)
                        waitingForTutorialPlacementActivation = false;

                    return;
                }
                var expectedNumberOfUnits = _ftueController.TutorialState == ETutorialState.Type ? 1 : 2;
                var placedGuards = CurrentSquad.Units.Where(x => x.IsFullyEquipped).Sum(x => x.Locations.Count) == expectedNumberOfUnits;
                // The hint finger stays visible until placement is complete, except while an item
                // is being dragged. The "SecondUnit" trigger turns true once unit 0 has a
                // location.
                if(!placedGuards && draggingState != DragState.OnDrag && placedUnitTrigger == false)
                {
                    _fingerTransform.gameObject.SetActive(true);
                    var placedSniper = CurrentSquad.Units[0]?.Locations?.Count > 0;
                    _tutorialAnimation.ChangeTrigger("SecondUnit", placedSniper);
                }
                else
                {
                    var isTutorialReady = placedGuards == true;
                    _fingerTransform.gameObject.SetActive(false);
                    // Runs once: placedUnitTrigger stays true afterwards, so the hook fires, the
                    // squad is saved and dragging is blocked only a single time.
                    if(placedUnitTrigger == false && isTutorialReady && draggingState == DragState.None)
                    {
                        _signalBus.Fire(new TutorialSignal(TutorialHooks.Unit_Placed));
                        SaveSquad();
                        _blockDragging = true;
                        placedUnitTrigger = true;
                    }
                }                
            }
            else
                _fingerTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Press is checked first, then release, then hold. The third release condition catches a
        /// release whose up event was not seen, when the view still marks the pointer as down but
        /// no button or touch remains.
        /// </summary>
        private void ProcessTouchState()
        {
            _touchCount = Input.touchCount;
            _touch =  _touchCount > 0 ? Input.GetTouch(0) : default(Touch);
            if (Input.GetMouseButtonDown(0) || (_touchCount > 0 && _touch.phase == TouchPhase.Began))
            {
                SetStateMouseDown();
            }
            else if (Input.GetMouseButtonUp(0) || (_touchCount > 0 && _touch.phase == TouchPhase.Ended) || (!Input.GetMouseButton(0) && _touchCount == 0 && _isMouseDown))
            {
                SetStateMouseUp();
            }
            else if (Input.GetMouseButton(0) || (_touchCount > 0 && _touch.phase == TouchPhase.Stationary) || (_touchCount > 0 && _touch.phase == TouchPhase.Moved))
            {
                SetStatePressingOrDragging();
            }
        }
        
        /// <summary>
        /// The squared distance is compared directly with DragThresholdDistance, so the default 25
        /// means more than 5 pixels. For example, a move of (3,4) gives 25 and does not start a
        /// drag, while (4,4) gives 32 and does.
        /// </summary>
        private void SetStatePressingOrDragging()
        {
            Vector3 delta = (_touchCount > 0 ? new Vector3(_touch.position.x, _touch.position.y) : Input.mousePosition) - _startPosition;
            if (delta.sqrMagnitude > DragThresholdDistance && !_isItemDrag)
            {
                delta.Normalize();
                // A normalized x within ±VerticalDragThreshold counts as vertical. For example,
                // (1,10) gives about 0.1 and is vertical, while (10,10) gives about 0.71 and
                // starts an item drag. A vertical drag leaves _isItemDrag false, so this sets
                // OnDragBegin again on each frame the pointer stays past the threshold.
                if (delta.x < VerticalDragThreshold && delta.x > -VerticalDragThreshold)
                {
                    _isVerticalDrag = true;
                    _isItemDrag = false;
                }
                else
                {
                    _isVerticalDrag = false;
                    _isItemDrag = true;
                }
                draggingState = DragState.OnDragBegin;
            }
        }
        
        /// <summary>
        /// A release with no drag under way becomes a click. Saving the pan position here lets the
        /// next drag start from it.
        /// </summary>
        private void SetStateMouseUp()
        {
            _isMouseDown = false;
            draggingState = (draggingState == DragState.None) ? DragState.Clicked : DragState.OnDragEnd;
            OldPercent = CurrentPercent;
        }
        
        private void SetStateMouseDown()
        {
            _isMouseDown = true;
            _startPosition = _touchCount > 0 ? new Vector3(_touch.position.x, _touch.position.y) : Input.mousePosition;
        }

        /// <summary>
        /// Only one pan coroutine runs at a time. It waits a frame, then moves the camera and
        /// switches the header text each frame until release or a popup. In own-formation mode it
        /// restores the player's header afterwards.
        /// </summary>
        private IEnumerator<float> UpdateDragging()
        {
            if (IsHidden)
                yield break;
            
            if (_draggingCoroutineRunning)
                yield break;
            
            _draggingCoroutineRunning = true;
            yield return 0f;
            while (_isMouseDown && !_blockDragMovementAnimation)
            {
                CameraFollowDragging();
                if (CurrentPercent < 0.5f)
                    PopulateBelowFiftyPercentText();
                else
                    PopulateAboveFiftyPercentText();

                yield return 0f;
            }

            if (!_isDisplayingOpponent)
            {
                AttackerName.text = _characterController.NameWithoutNumber;
                AttackerTeam.text = _characterController?.Team?.Tag;
                if (!AttackerLevelPanelGameObject.activeInHierarchy)
                    AttackerLevelPanelGameObject.SetActive(true);
                AttackerLevel.text = _characterController.Level.ToString();
            }

            _draggingCoroutineRunning = false;
        }

        /// <summary>
        /// Dragging left raises the percent by 1 per 400 pixels. For example, OldPercent 0 with a
        /// start x of 600 and a current x of 400 gives 0.5. The value is clamped to 0..1, and the
        /// camera only moves in opponent mode.
        /// </summary>
        private void CameraFollowDragging()
        {
            CurrentPercent = Mathf.Clamp01(OldPercent + ((_startPosition.x - _currentPosition.x) / 400f));
            SetCurrentSpeed();
            if (_isDisplayingOpponent)
                Grid?.SetCameraPosition(CurrentPercent);
        }

        private void PopulateBelowFiftyPercentText()
        {
            AttackerName.text = _battleController.ChallengeData?.Attacker.NameWithoutNumber;
            AttackerTeam.text = _battleController.ChallengeData?.Attacker.Team?.Tag;
            if (!AttackerLevelPanelGameObject.activeInHierarchy)
                AttackerLevelPanelGameObject.SetActive(true);
            // In PIBS mode the attacker side shows the player's own level, not the challenge
            // attacker's level.
            AttackerLevel.text = _isPibs ? _accountManagementController.Account.CurrentInstance.PlayerLevel.ToString() : _battleController.ChallengeData?.Attacker.Level.ToString();
        }

        private void PopulateAboveFiftyPercentText()
        {
            AttackerName.text = _battleController.ChallengeData?.Defender.NameWithoutNumber;
            AttackerTeam.text = _battleController.ChallengeData?.Defender.Team?.Tag;
            // In PIBS mode the defender level panel is hidden and its text emptied. Otherwise the
            // panel is shown with the defender's level.
            if (AttackerLevelPanelGameObject.activeInHierarchy == _isPibs)
                AttackerLevelPanelGameObject.SetActive(!_isPibs);
            AttackerLevel.text = !_isPibs ? _battleController.ChallengeData?.Defender.Level.ToString() : string.Empty;
        }

        /// <summary>
        /// Selecting the squad that is already active does nothing. With unsaved changes, the
        /// switch depends on the save prompt's answer: only No, which discards the changes,
        /// switches squads.
        /// </summary>
        public void ChangeSquad(int id)
        {
            if (_squadController.CurrentActiveSquadIndex == id)
                return;

            if (_locationsChanged)
            {
                ShowSaveSquadNotice((x) =>
                {
                    ChangeSquadChallenge(id, x);
                });
            }
            else
            {
                ChangeSquadChallenge(id, true);
            }
        }

        public void SetDefensiveSquad()
        {
            _squadController.SubmitDefensiveSquad(CurrentSquad);
        }

        public void ShowSquadUnits()
        {
        }

        public void HideSquadUnits()
        {
        }

        public void ShowValidTiles()
        {
        }

        public void ShowDefaultTiles()
        {
        }
        
        /// <summary>
        /// Always switches to placement mode; it never toggles to overview.
        /// </summary>
        public void ToggleUnitViewPanel()
        {
            ActivatePlacementMode();
        }

        /// <summary>
        /// Grid may be null before the scene is found, in which case only the mode signal is fired.
        /// </summary>
        public void ActivatePlacementMode()
        {
            Grid?.ChangeToPlacement();
            ShowingUnitPanel = true;
            _signalBus.Fire(new FormationViewModeChangedSignal(FormationViewMode.Placement));
        }

        public void ActivateOverviewMode()
        {
            Grid?.ChangeToOverview();
            ShowingUnitPanel = false;
            _signalBus.Fire(new FormationViewModeChangedSignal(FormationViewMode.Overview));
        }
        
        /// <summary>
        /// swipedLeft blocks a second swipe until the animation finishes. The animation uses a
        /// Unity coroutine, not the Timing coroutines used elsewhere.
        /// </summary>
        public void SwipeLeft()
        {
            if(swipedLeft)
                return;
            
            swipedLeft = true;
            StartCoroutine(AnimateToEnemy());
        }
        
        /// <summary>
        /// The camera moves toward the opponent for half a second (timer * 2 goes from 0 to about
        /// 1, so a timer of 0.25 gives 0.5), holds for one second, then moves back at the same
        /// rate. The camera moves only in opponent mode.
        /// </summary>
        private IEnumerator AnimateToEnemy() {
            float timer = 0f;
            while(timer < 0.5f)
            {
                timer += Time.deltaTime;
                if (_isDisplayingOpponent)
                    Grid?.SetCameraPosition(timer * 2f);
                
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1f);
            while(timer > 0f)
            {
                timer -= Time.deltaTime;
                if (_isDisplayingOpponent)
                    Grid?.SetCameraPosition(timer * 2f);
                
                yield return new WaitForEndOfFrame();
            }
            swipedLeft = false;
        }

        private void HandleDebugButtons()
        {
            Destroy(SimButton.gameObject);
        }
    }
}
