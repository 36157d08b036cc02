/*
 * Drives the source-opening screen: it keeps one SourceEntry card per player source in a
 * horizontal snap scroller and syncs those cards with the source controller's change events.
 * Opening a source takes two taps on a card. The first tap moves it into a centred "ready" state,
 * and the second asks the controller to open it. When loot arrives, a Timeline played by the
 * PlayableDirector raises SourceEventHub states: ContainerExploded spawns one reward trail per
 * reward, and FinishedOpening shows the reward popup. Resetting happens through the reward OK
 * button, the ready back button or the error path, and each one clears the shared ready and
 * selection state.
 */
namespace CaldaNex.View.Source
{
  using Data;
  using Data.Characters;
  using Data.Common;
  using Data.FTUE;
  using Data.Source;
  using Data.UI;
  using Extensions;
  using Interfaces;
  using Sirenix.OdinInspector;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using UI.Popup;
  using static UI.Popup.Blocker;
  using UnityEngine;
  using UnityEngine.Playables;
  using UnityEngine.SceneManagement;
  using UnityEngine.UI;
  using UnityEngine.UI.Extensions;
  using Zenject;

  public class SourceView : BaseView
  {
    [SerializeField, TabGroup("Reference")]
    private Camera _camera;
    [SerializeField, TabGroup("Reference")]
    private PlayableDirector _playableDirector;
    [SerializeField, TabGroup("Reference")]
    private ScrollRect _scrollRect;
    [SerializeField, TabGroup("Reference")]
    private RectTransform _tutorialSourcePosition;
    [SerializeField, TabGroup("Reference")]
    private RectTransform _tutorialReadySourceTargetPosition;
    [SerializeField, TabGroup("Prefab")]
    private GameObject _rewardTrail3DPrefab;
    [SerializeField, TabGroup("Animation")]
    private float _sourceOpeningAnimationSpeedUpCoefficient;
    [SerializeField, TabGroup("Card")]
    private RectTransform _sourceEntriesContainer;
    [SerializeField, TabGroup("Card")]
    private HorizontalScrollSnap _sourceEntriesContainerHorizontalScrollSnap;
    [SerializeField, TabGroup("Card")]
    private Transform _sourceCard3DTargetTransform;
    [SerializeField, TabGroup("Card")]
    private BoxCollider _card3DPositioningWallBoxCollider;
    [SerializeField, TabGroup("Ready")]
    private RectTransform _readySourceCardTopPanelTargetRectTransform;
    [SerializeField, TabGroup("Ready")]
    private RectTransform _readySourceCardCard3DPivotTargetRectTransform;
    [SerializeField, TabGroup("Ready")]
    private RectTransform _readySourceCardBottomPanelTargetRectTransform;
    [SerializeField, TabGroup("Ready")]
    private RectTransform _readyBackButtonRectTransform;
    [SerializeField, TabGroup("Ready")]
    private float _backButtonSlideTweenDuration = 1;
    [SerializeField, TabGroup("Table")]
    private SourceTable_VFXHelper _vfxHelper;
    [SerializeField, TabGroup("Table")]
    private Animator _tableAnimator;
    [SerializeField, TabGroup("Table")]
    private string _tableIdleAnimationKey = "idle3";
    [SerializeField, TabGroup("Table")]
    private string _tableReadyAnimationKey = "ready3";
    [SerializeField, TabGroup("Shard")]
    private Transform _shardInitialTransform;
    [SerializeField, TabGroup("Shard")]
    private float _shardSpawnDelay;
    [SerializeField, TabGroup("Shard")]
    private float _shardDisappearDelay;
    [SerializeField, TabGroup("Shard")]
    private float _distanceBetweenShards = 2;
    [SerializeField, TabGroup("Reward")]
    private RectTransform _currencyRectTransform;
    [SerializeField, TabGroup("Reward")]
    private CanvasGroup _rewardBackgroundCanvasGroup;
    [SerializeField, TabGroup("Reward")]
    private GameObject _rewardOkButtonGameObject;
    [SerializeField, TabGroup("Reward")]
    private float _rewardPanelBlendAnimationDuration = 2;

    private ISourceController _sourceController;
    private IAssetController _assetController;
    private IFTUEController _ftueController;
    private SignalBus _signalBus;
    private SourceEntry.Factory _sourceEntryFactory;
    private SourceShard.Factory _sourceShardFactory;
    private SalaryReward.Factory _currencyFactory;
    private List<SourceEntry> _sourceEntries;
    private Camera _mainCamera;
    /// <summary>
    /// Set when loot is received and read by the trail spawner and reward popup, then cleared when
    /// the opening animation finishes.
    /// </summary>
    private Reward[] _cachedRewards;
    /// <summary>
    /// Card chosen in ToReadyState; its stored currency, not the later call's arguments, is used
    /// when the source is actually opened.
    /// </summary>
    private SourceEntry _tempSourceEntry;
    private Currencies _tempCurrency;
    private bool _isSourceOpeningAnimationPlaying;
    private bool _isOpeningAnimationSpeedingUp;
    private List<SourceShard> _sourceShards;
    /// <summary>
    /// True between the first tap on a card and either opening, backing out or an open error; it
    /// decides what the next tap does.
    /// </summary>
    private bool _isReadyState;
    private int _currentDragIndex;
    /// <summary>
    /// Makes sure the Source_Loaded tutorial hook fires only on the first details update.
    /// </summary>
    private bool isLoaded = false;

    public Transform SourceCard3DTargetTransform => _sourceCard3DTargetTransform;

    [Inject]
    public void Construct(ISourceController sourceController, IAssetController assetController, SourceEntry.Factory sourceEntryFactory,
      SourceShard.Factory sourceShardFactory, SalaryReward.Factory currencyFactory, SignalBus signalBus, IFTUEController ftueController)
    {
      _ftueController = ftueController;
      _signalBus = signalBus;
      _sourceEntryFactory = sourceEntryFactory;
      _sourceShardFactory = sourceShardFactory;
      _currencyFactory = currencyFactory;
      _sourceController = sourceController;
      _assetController = assetController;
      _sourceEntries = new List<SourceEntry>();
      _sourceShards = new List<SourceShard>();
    }

    protected override void OnLoad(params object[] parameters)
    {
      // The scene's own camera is used instead of the main camera while this view is loaded, and
      // OnDispose turns the main camera back on.
      _mainCamera = Camera.main;
      _mainCamera.enabled = false;

      // Making this scene active means later Instantiate calls, such as the reward trails, create
      // their objects in this scene.
      SceneManager.SetActiveScene(this.gameObject.scene);

      _sourceController.OnSourceDetailsChanged += SourceController_OnSourceDetailsChanged;
      _sourceController.OnSourceDetailChanged += SourceController_OnSourceDetailChanged;
      _sourceController.OnLootReceived += SourceController_OnLootReceived;

      SourceEventHub.OnSourceAnimationStateChanged += OnSourceAnimationStateChanged;

      // Cards are first built from the data the controller already holds; the request below then
      // brings updates back through the handlers subscribed above.
      InitializeSourceDetails();
      _sourceController.GetSourceDetails();

      HandleDebugButtons();
    }

    protected override void OnDispose()
    {
      _mainCamera.enabled = true;

      // Every subscription made in OnLoad is undone here, so the handlers stop touching disposed
      // cards after the view closes.
      foreach (var entry in _sourceEntries)
      {
        entry.Dispose();
      }

      _sourceController.OnSourceDetailsChanged -= SourceController_OnSourceDetailsChanged;
      _sourceController.OnSourceDetailChanged -= SourceController_OnSourceDetailChanged;
      _sourceController.OnLootReceived -= SourceController_OnLootReceived;

      SourceEventHub.OnSourceAnimationStateChanged -= OnSourceAnimationStateChanged;
    }

    public void OnRewardOkButtonClicked()
    {
      _vfxHelper.BackgroundFadeIn();
      RestartTableState();
      // Cards are reset two frames after the table instead of at once.
      StartCoroutine(DelayedRestartSourceEntriesState());
      _isReadyState = false;

      _signalBus.Fire(new TutorialSignal(TutorialHooks.Reward_Collected, false));
    }

    public void OnReadyBackButtonClicked()
    {
      _vfxHelper.EnableCardCamera();
      SlideOutReadyPanelBackButton();
      RestartSourceEntriesState();
      _tableAnimator.CrossFade(_tableIdleAnimationKey, 0.1f);
      _tempSourceEntry = null;
      _isReadyState = false;

      _vfxHelper.BackgroundFadeIn();
    }

    void Update()
    {
      // Holding the mouse during the opening switches on a speed-up that stays on until
      // RestartTableState. Each frame it adds deltaTime × coefficient to the director time on top
      // of the director's own playback, so with a coefficient of 2 at 0.016 s it adds 0.032 s.
      if (Input.GetMouseButton(0) && _isSourceOpeningAnimationPlaying)
      {
        _isOpeningAnimationSpeedingUp = true;
      }

      if (_isOpeningAnimationSpeedingUp)
      {
        HandleOpeningAnimationSpeedUp();
      }
    }

    public void ToReadyState(SourceEntry aSourceEntry, Currencies currency)
    {
      _isReadyState = true;
      PrepareVfxHelperAnimationType(aSourceEntry.SourceDetails);
      _tempSourceEntry = aSourceEntry;
      _tempCurrency = currency;

      // Every card except the chosen one hides and stops taking input, and all of them, including
      // the chosen one, toggle their rarity effect.
      foreach (var entry in _sourceEntries)
      {
        if (entry != _tempSourceEntry)
        {
          entry.PlayHideAnimation();
          entry.IsInputActive = false;
          entry.ToggleRarityEffect();
        }
      }

      _tempSourceEntry.ToggleRarityEffect();

      _tempSourceEntry.PlaySlidingToCenterAnimation(_readySourceCardTopPanelTargetRectTransform,
        _readySourceCardCard3DPivotTargetRectTransform, _readySourceCardBottomPanelTargetRectTransform);

      SlideInReadyPanelBackButton();
      _tableAnimator.CrossFade(_tableReadyAnimationKey, 0.1f);
      _signalBus.Fire(new TutorialSignal(TutorialHooks.Source_Ready, false));
    }

    void HandleOpeningAnimationSpeedUp()
    {
      _playableDirector.time += Time.deltaTime * _sourceOpeningAnimationSpeedUpCoefficient;
    }

    private void SourceController_OnSourceDetailsChanged(object sender, EventArgs e)
    {

      // Visits each source id once, whether it is known to the controller's details or is already
      // shown as a card. For example, with details {1,2} and cards {2,3}, id 1 gets a new card, id
      // 3's card is removed (when the player data lacks it), and id 2 is updated.
      foreach (int table in _sourceController.SourceDetails.Where(x => x != null).Select(x => x.SourceId).Union(_sourceEntries.Select(y => y.SourceData.SourceId)).ToList())
      {
        SourceData source = _sourceController.PlayerSourceData.FirstOrDefault(x => x.SourceId == table);
        SourceEntry entry = _sourceEntries.FirstOrDefault(x => x.SourceData.SourceId == table);

        // If an id has no player data and no card, there is nothing to sync.
        if (entry == null && source == null)
        {
          continue;
        }

        if (entry == null)
        {
          SourceEntry.SourceEntryData sourceEntryData = new SourceEntry.SourceEntryData(_sourceEntriesContainer, source, this, _camera, _card3DPositioningWallBoxCollider);

          SourceEntry newSourceEntry = _sourceEntryFactory.Create(sourceEntryData);
          _sourceEntries.Add(newSourceEntry);
          _sourceEntriesContainerHorizontalScrollSnap.AddChild(newSourceEntry.gameObject, false);
          _sourceEntriesContainerHorizontalScrollSnap.UpdateLayout();
        }
        else if (source == null)
        {
          _sourceEntries.Remove(entry);
          _sourceEntriesContainerHorizontalScrollSnap.RemoveChild(entry.gameObject);
          entry.Dispose();
          _sourceEntriesContainerHorizontalScrollSnap.UpdateLayout();
        }
        else
        {
          entry.UpdateDetails(source);
        }
      }

      // Swiping between cards is disabled while a tutorial is in progress.
      _scrollRect.enabled = !_ftueController.TutorialIsInProgress;

      if (!isLoaded)
      {
        _signalBus.Fire(new TutorialSignal(TutorialHooks.Source_Loaded, false));
        isLoaded = true;
      }
    }

    private void SourceController_OnSourceDetailChanged(object sender, SourceData sourceData)
    {
      StartCoroutine(DelayedProcessSourceDetailChanged(sourceData));
    }

    private IEnumerator DelayedProcessSourceDetailChanged(SourceData sourceData)
    {
      // After half a second, the single changed source is matched to a card by SourceId; it either
      // updates that card or adds a new one.
      yield return new WaitForSeconds(0.5f);

      var entry = _sourceEntries.FirstOrDefault(x => x.SourceData.SourceId == sourceData?.SourceId);

      if (entry == null)
      {
        SourceEntry.SourceEntryData sourceEntryData = new SourceEntry.SourceEntryData(_sourceEntriesContainer, sourceData, this, _camera, _card3DPositioningWallBoxCollider);

        SourceEntry newSourceEntry = _sourceEntryFactory.Create(sourceEntryData);
        _sourceEntries.Add(newSourceEntry);
        _sourceEntriesContainerHorizontalScrollSnap.AddChild(newSourceEntry.gameObject, false);
        _sourceEntriesContainerHorizontalScrollSnap.UpdateLayout();
      }
      else if (sourceData == null)
      {
        _sourceEntries.Remove(entry);
        _sourceEntriesContainerHorizontalScrollSnap.RemoveChild(entry.gameObject);
        entry.Dispose();
        _sourceEntriesContainerHorizontalScrollSnap.UpdateLayout();
      }
      else
      {
        entry.UpdateDetails(sourceData);
      }
    }

    public void OnOpenSourceIntentReceived(SourceEntry aSourceEntry, Currencies currency)
    {
      // On the second tap, the buttons are blocked and a loading signal is sent before the open
      // request; either the loot handler or the error callback unblocks them later.
      if (_isReadyState)
      {
        FusionButton.SetBlock(true, false);
        _signalBus.Fire(new Signal(Source.GameSparks, Status.Loading, GetType().Name));
        _tempSourceEntry.HideUIElements();
        SlideOutReadyPanelBackButton();
        _sourceController.OpenSource(_tempSourceEntry.SourceData.SourceId, _tempCurrency, OnOpenSourceError);
      }
      else
      {
        ToReadyState(aSourceEntry, currency);
      }

      _vfxHelper.BackgroundFadeOut();
    }

    private void InitializeSourceDetails()
    {
      foreach (SourceData sourceDetail in _sourceController.PlayerSourceData)
      {
        // Sources that already have a card are skipped, so calling this again creates no
        // duplicates.
        if (_sourceEntries.Any(x => x != null && x.SourceData != null && x.SourceData.SourceId == sourceDetail.SourceId))
        {
          continue;
        }

        SourceEntry.SourceEntryData sourceEntryData = new SourceEntry.SourceEntryData(_sourceEntriesContainer, sourceDetail, this, _camera, _card3DPositioningWallBoxCollider);

        SourceEntry newSourceEntry = _sourceEntryFactory.Create(sourceEntryData);
        _sourceEntries.Add(newSourceEntry);
        _sourceEntriesContainerHorizontalScrollSnap.AddChild(newSourceEntry.gameObject, false);
      }

      // The scroller starts on its second screen, index 1.
      _sourceEntriesContainerHorizontalScrollSnap.StartingScreen = 1;
      _sourceEntriesContainerHorizontalScrollSnap.UpdateLayout();
    }

    /// <summary>
    /// These states come from Timeline clips played by the PlayableDirector during the opening
    /// animation.
    /// </summary>
    private void OnSourceAnimationStateChanged(SourceEventHub.SourceAnimationState state)
    {
      switch (state)
      {
        case SourceEventHub.SourceAnimationState.ContainerExploded:
          SpawnRewardTrailObjects();
          break;

        case SourceEventHub.SourceAnimationState.FinishedOpening:
          // The OK callback on the popup leads to the reset in OnRewardOkButtonClicked.
          _signalBus.Fire(new RewardPopup.Signal(_cachedRewards.ToList(), null, OnRewardOkButtonClicked));
          FusionButton.SetBlock(false, false);

          if (_cachedRewards != null && _tempSourceEntry != null)
          {
            _signalBus.Fire(new Signal(Source.GameSparks, Status.Complete, GetType().Name));
          }

          _tableAnimator.CrossFade(_tableIdleAnimationKey, 0.1f);
          _cachedRewards = null;
          _tempSourceEntry = null;
          break;
      }
    }

    /// <summary>
    /// The shard colour uses the highest rarity found. It starts from
    /// RarityValueDetails.HighestValue and is raised by each RarityLocaId in every loot table the
    /// distribution refers to. For example, a start of 2 and tables holding 1 and 4 give 4. With no
    /// distribution, colour 1 is used for both source and shards.
    /// </summary>
    private void PrepareVfxHelperAnimationType(SourceDetails sourceData)
    {
      _vfxHelper.ResetSourceEffects();
      _vfxHelper.sourceKey = (SourceTable_VFXHelper.SourceKey)sourceData.VisualEffectId;

      int highest = sourceData.RarityValueDetails.HighestValue;

      if (sourceData.TableDistribution == null)
      {
        _vfxHelper.ChangeSourceColor(1);
        _vfxHelper.SetShardContainerColor(1);
        return;
      }

      foreach (var rarityValues in sourceData.TableDistribution)
      {
        LootTables values = _sourceController.GetLootTableInfo(rarityValues.Value.tableId);

        foreach (KeyValuePair<string, RarityValueData> dict in values.RarityValues)
        {
          if (highest < dict.Value.RarityLocaId)
          {
            highest = dict.Value.RarityLocaId;
          }
        }
      }

      _vfxHelper.ChangeSourceColor((int)_vfxHelper.sourceKey);
      _vfxHelper.SetShardContainerColor(highest);
    }

    private void RestartTableState()
    {
      _tableAnimator.CrossFade(_tableIdleAnimationKey, 0.1f);
      // Disabling the director stops the opening Timeline, so it sends no more state events.
      _playableDirector.enabled = false;
      _isSourceOpeningAnimationPlaying = false;
      _isOpeningAnimationSpeedingUp = false;
    }

    private IEnumerator DelayedRestartSourceEntriesState()
    {
      yield return null;
      yield return null;
      RestartSourceEntriesState();
    }

    private void RestartSourceEntriesState()
    {
      _vfxHelper.ResetSourceEffects();

      foreach (var entry in _sourceEntries)
      {
        entry.RestartState();
        entry.EnableRarityEffect();
      }
    }

    private void SourceController_OnLootReceived(object sender, Reward[] rewards)
    {
      // A null reward array goes down the error path without a notice popup, because the error
      // passed is null.
      if (rewards == null)
      {
        OnOpenSourceError(null);
        return;
      }

      foreach (var entry in _sourceEntries)
      {
        entry.IsInputActive = false;
        entry.StopCard3DAnimation();
        entry.ShrinkSize();
      }

      _cachedRewards = rewards;
      // A descending sort followed by Reverse leaves the rewards in ascending RarityRoll order,
      // with a missing roll counted as 0, so lower rarities get earlier trail indexes.
      _cachedRewards = _cachedRewards.OrderByDescending(x => x.RarityRoll.GetValueOrDefault()).Reverse().ToArray();

      // The opening Timeline restarts from time 0 for every loot result.
      _playableDirector.enabled = true;
      _playableDirector.time = 0;
      _playableDirector.Play();
      _isSourceOpeningAnimationPlaying = true;
    }

    /// <summary>
    /// Rolls back to the idle table: it clears the selection, unblocks the buttons, leaves the
    /// ready state and resets every card.
    /// </summary>
    private void OnOpenSourceError(GSError error)
    {
      _tempSourceEntry = null;

      if (error != null)
      {
        _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
      }

      _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, GetType().Name));
      FusionButton.SetBlock(false, false);
      _isReadyState = false;
      SlideOutReadyPanelBackButton();
      RestartSourceEntriesState();
      _tableAnimator.CrossFade(_tableIdleAnimationKey, 0.1f);
    }

    private void SpawnRewardTrailObjects()
    {
      int itemCount = _cachedRewards.OfType<ItemReward>().Count();

      for (int i = 0; i < _cachedRewards.Length; i++)
      {
        // Trails are staggered by index, and the delay shrinks when sped up. For example, a delay
        // of 0.3 with a coefficient of 2 while speeding up gives 0.15 × i, so the trail at index 3
        // waits 0.45.
        float spawnDelay = (_shardSpawnDelay / (_isOpeningAnimationSpeedingUp ? _sourceOpeningAnimationSpeedUpCoefficient : 1)) * i;
        Reward reward = _cachedRewards[i];

        RewardTrail3D rewardTrail = Instantiate(_rewardTrail3DPrefab).GetComponent<RewardTrail3D>();
        rewardTrail.Initialize(_vfxHelper, _shardInitialTransform.position + CalculateShardPosition(i, itemCount),
          reward.RarityRoll.GetValueOrDefault(), spawnDelay, _isOpeningAnimationSpeedingUp ? _sourceOpeningAnimationSpeedUpCoefficient : 1);
      }
    }

    /// <summary>
    /// Spreads shards in a row centred on zero along x. For example, listCount 3 and distance 2
    /// give an offset of 2, so indexes 0, 1 and 2 land at x = -2, 0 and 2.
    /// </summary>
    private Vector3 CalculateShardPosition(int index, int listCount)
    {
      int top = 0;

      if (index > 5)
      {
        top++;
        index = -5;
      }

      float centerOffset = ((listCount - 1) / 2f) * _distanceBetweenShards;

      return new Vector3((index * _distanceBetweenShards) - centerOffset, top, 0);
    }

    /// <summary>
    /// Tweens the back button's anchored x from 100 to -20 at y 20; the slide-out below runs the
    /// same path in reverse.
    /// </summary>
    private void SlideInReadyPanelBackButton()
    {
      LeanTween.value(
          gameObject,
          (Vector2 value) => { _readyBackButtonRectTransform.anchoredPosition = value; },
          new Vector2(100, 20),
          new Vector2(-20, 20),
          _backButtonSlideTweenDuration)
      .setEase(LeanTweenType.easeOutQuad);
    }

    private void SlideOutReadyPanelBackButton()
    {
      LeanTween.value(
          gameObject,
          (Vector2 value) => { _readyBackButtonRectTransform.anchoredPosition = value; },
          new Vector2(-20, 20),
          new Vector2(100, 20),
          _backButtonSlideTweenDuration)
      .setEase(LeanTweenType.easeOutQuad);
    }

    private void HandleDebugButtons()
    {

    }

    /// <summary>
    /// Both helpers pass the amount and its currency straight to the source controller.
    /// </summary>
    public void AddSparks(int sparks)
    {
      _sourceController.Add(sparks, Currencies.Sparks);
    }

    public void AddCredits(int credits)
    {
      _sourceController.Add(credits, Currencies.Credits);
    }
  }
}
