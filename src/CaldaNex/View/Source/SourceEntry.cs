/*
 * Drives one UI slot for a source. A Zenject factory creates it with a SourceEntryData bundle, and
 * in Start it parents itself, finds the matching SourceDetails in the source controller and fills
 * in a top panel, a bottom panel, the buttons and a spawned 3D card. Clicks on the card or the
 * purchase button go to the owning SourceView along with the currency to spend. The other public
 * methods run LeanTween animations. These slide the panels and card to targets the view supplies,
 * or hide them, and RestartState returns them to rest. SourceEventHub is a static broadcast point
 * for the stages of the source-opening animation.
 */
using System;
using System.Collections;
using System.Linq;
using CaldaNex.Data.Source;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.ScriptableObjects;
using CaldaNex.UI.Popup;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Source
{
    public class SourceEntry : MonoBehaviour
    {
        /// <summary>
        /// The SourceEntryData given to Create is injected into Construct, so the data is stored
        /// before Start runs.
        /// </summary>
        public class Factory : PlaceholderFactory<SourceEntryData, SourceEntry> { }

        /// <summary>
        /// Holds the scene references a new entry needs: the parent to attach to, the first source,
        /// the view that receives clicks, and the camera and wall collider passed on to the 3D
        /// card.
        /// </summary>
        public class SourceEntryData
        {
            public readonly RectTransform ParentRectTransform;
            public readonly SourceData SourceData;
            public readonly SourceView SourceView;
            public readonly Camera Camera;
            public readonly BoxCollider Card3DPositioningWallBoxCollider;

            public SourceEntryData(RectTransform parentRectTransform, SourceData sourceData, SourceView sourceView, Camera camera,
                BoxCollider card3DPositioningWallBoxCollider)
            {
                ParentRectTransform = parentRectTransform;
                SourceData = sourceData;
                SourceView = sourceView;
                Camera = camera;
                Card3DPositioningWallBoxCollider = card3DPositioningWallBoxCollider;
            }
        }
        public SourceData SourceData { get; private set; }
        public SourceDetails SourceDetails { get; private set; }
        [TabGroup("Reference")]
        public SourceAssetsCollectionScriptableObject SourceAssetsCollection;

        [TabGroup("Animation")]
        public Animator Animator;
        [TabGroup("Animation")]
        public CanvasGroup CanvasGroup;

        [TabGroup("Animation")]
        public float Hide3DCardTweenDuration;
        [TabGroup("Animation")]
        public float Hide3DCardPosition;
        [TabGroup("Animation")]
        public AnimationCurve Hide3DCardTweenCurve;

        [TabGroup("Animation")]
        public float HideUIElementsTweenDuration;
        [TabGroup("Animation")]
        public AnimationCurve HideUIElementsTweenCurve;

        [TabGroup("Animation")]
        public float Card3DSlideTweenDuration;
        [TabGroup("Animation")]
        public AnimationCurve Card3DSlideTweenCurve;

        [TabGroup("Card 3D")]
        [SerializeField]
        private GameObject _card3DPrefab;
        [TabGroup("Card 3D")]
        [SerializeField]
        private RectTransform _card3DPivot2DRectTransform;

        [TabGroup("Top")]
        public RectTransform TopPanelContainer;
        [TabGroup("Top")]
        public RectTransform TopPanelRectTransform;
        [TabGroup("Top")]
        public Image TopPanelImage;
        [TabGroup("Top")]
        public TMPro.TextMeshProUGUI NameLabel;
        [TabGroup("Top")]
        public TMPro.TextMeshProUGUI DescriptionLabel;


        [TabGroup("Bottom")]
        public RectTransform BottomPanelContainer;
        [TabGroup("Bottom")]
        public RectTransform BottomPanelRectTransform;
        [TabGroup("Bottom")]
        public GameObject BottomInfoPanelGameObject;
        [TabGroup("Bottom")]
        public RectTransform BottomInfoPanelRectTransform;
        [TabGroup("Bottom")]
        public TMPro.TextMeshProUGUI UsesAmountLabel;

        [TabGroup("Bottom")]
        public GameObject TimerPanelGameObject;
        [TabGroup("Bottom")]
        public TextMeshProTimer TimerLabel;

        [TabGroup("Free Button")]
        public GameObject FreeButtonGameObject;

        [TabGroup("Purchase Button")]
        public GameObject PurchaseButtonGameObject;
        [TabGroup("Purchase Button")]
        public TMPro.TextMeshProUGUI PurchaseButtonCostLabel;
        [TabGroup("Purchase Button")]
        public GameObject PurchaseButtonCreditsIconGameObject;
        [TabGroup("Purchase Button")]
        public GameObject PurchaseButtonSparksIconGameObject;
        [TabGroup("Purchase Button")]
        public RectTransform PurchaseButtonRectTransform;

        private ILocalizationController _localizationController;
        private ISourceController _sourceController;
        private SignalBus _signalBus;
        private SourceEntryData _sourceEntryData;

        private SourceView _sourceView;
        private Currencies _currency;
        /// <summary>
        /// Source id sent to the controller when a timer ends. It falls back to 0 when SourceData
        /// is null.
        /// </summary>
        private int Index => SourceData?.SourceId ?? default;
        /// <summary>
        /// The 3D card currently spawned. PopulateCard3DObject replaces it on each SetDetails, and
        /// Dispose tears it down.
        /// </summary>
        public Card3D card3D;
        /// <summary>
        /// Mirrors which button PopulateButtons showed. While it is true, purchase clicks ask for
        /// Currencies.Timer instead of _currency.
        /// </summary>
        private bool _isFreeAvailable;
        
        private Vector3 _cardScale;

        /// <summary>
        /// Only OnCardButtonClicked checks this flag, and the purchase button ignores it. Start and
        /// RestartState set it to true; other callers may switch it off.
        /// </summary>
        public bool IsInputActive { get; set; }
        public Vector2 UIPosition => transform.position;

        /// <summary>
        /// Only stores the dependencies. All population waits until Start, after injection has
        /// finished.
        /// </summary>
        [Inject]
        public void Construct(ILocalizationController localizationController, ISourceController sourceController, SignalBus signalBus, SourceEntryData data)
        {
            _signalBus = signalBus;
            _localizationController = localizationController;
            _sourceController = sourceController;
            _sourceEntryData = data;
        }

        private void Start()
        {
            // With worldPositionStays set to false, the prefab's local layout values carry over
            // under the new parent; the scale is then forced to one.
            transform.SetParent(_sourceEntryData.ParentRectTransform, false);
            transform.localScale = Vector3.one;
            _sourceView = _sourceEntryData.SourceView;
            SetDetails(_sourceEntryData.SourceData);
            IsInputActive = true;
            // Removed again in Dispose. The handler asks the controller for fresh details when a
            // countdown ends.
            TimerLabel.OnTimerComplete +=
                TimerLabel_OnTimerComplete;
        }

        /// <summary>
        /// Order matters: the card is disposed and the timer stopped and unsubscribed before this
        /// GameObject is destroyed. This relies on card3D having been spawned, which happens once
        /// SetDetails finds details.
        /// </summary>
        public void Dispose()
        {
            card3D.Dispose();
            TimerLabel.Timer.Terminate = true;
            TimerLabel.OnTimerComplete -= TimerLabel_OnTimerComplete;
            Destroy(gameObject);
        }

        public void OnPurchaseButtonClicked()
        {
            // A free slot is paid for with the Timer currency. Otherwise the currency chosen by
            // SetCurrencyType is used. _sourceView is assigned in Start.
            _sourceView!.OnOpenSourceIntentReceived(this, _isFreeAvailable ? Currencies.Timer : _currency);
        }

        public void OnInfoButtonClicked()
        {
            ShowDetailedInfo();
        }

        public void OnCardButtonClicked()
        {
            // The card acts as a second purchase button, but only while input is active.
            if (!IsInputActive)
            {
                return;
            }

            OnPurchaseButtonClicked();
        }

        public void ToggleRarityEffect()
        {
            card3D.ToggleRarityEffectOnCard();
        }

        public void EnableRarityEffect()
        {
            card3D.EnableRarityEffectOnCard();
        }

        /// <summary>
        /// Full population for the first source or for a switch to another source. Unlike
        /// UpdateDetails, it also respawns the 3D card. If no details match, SourceData is still
        /// replaced but everything on screen stays as before.
        /// </summary>
        public void SetDetails(SourceData data)
        {
            SourceData = data;
            // The null check inside the lambda skips empty slots in the controller's list.
            // UpdateDetails does the same.
            SourceDetails = data == null ? null : _sourceController.SourceDetails.FirstOrDefault(x => x != null && x.SourceId == data.SourceId);
            if (SourceDetails == null)
            {
                Debug.LogWarning($"SetDetails: {data?.SourceId} wasn't found");
                return;
            }

            if (card3D != null)
            {
                card3D.Dispose();
            }
            
            // Must run before PopulateButtons, which reads _currency to pick the cost text.
            SetCurrencyType(SourceDetails);
            PopulateTopPanel(SourceDetails);
            PopulateBottomPanel(SourceDetails, SourceData);
            PopulateButtons(SourceDetails, SourceData);
            PopulateCard3DObject(SourceDetails);
        }

        /// <summary>
        /// Refreshes text, timers and buttons for new counts, but keeps the existing 3D card and
        /// whatever animation state it is in.
        /// </summary>
        public void UpdateDetails(SourceData data)
        {
            SourceData = data;
            SourceDetails = data == null ? null : _sourceController.SourceDetails.FirstOrDefault(x => x != null && x.SourceId == data.SourceId);
            
            if (SourceDetails == null)
            {
                Debug.LogWarning($"UpdateDetails: {data?.SourceId} wasn't found");
                return;
            }

            SetCurrencyType(SourceDetails);
            PopulateTopPanel(SourceDetails);
            PopulateBottomPanel(SourceDetails, SourceData);
            PopulateButtons(SourceDetails, SourceData);
        }
        
        /// <summary>
        /// Returns to rest after a slide or hide. The panels and card pivot go back under this
        /// entry's own containers, then alpha tweens to 1, both panels to anchored (0,0) and the
        /// pivot to (0,25), all over HideUIElementsTweenDuration.
        /// </summary>
        public void RestartState()
        {
            // Cancels first, so tweens still running from a slide or hide on this object do not
            // fight the ones started below.
            LeanTween.cancel(gameObject);
            card3D.SpawnContainer.localScale = new Vector3(2f, 2f, 2f);
            // Keeping world position at reparenting means the panels start visually where they
            // were left and tween from there to rest.
            TopPanelRectTransform.SetParent(TopPanelContainer, true);
            BottomPanelRectTransform.SetParent(BottomPanelContainer, true);
            _card3DPivot2DRectTransform.SetParent(transform, true);
            
            LeanTween.value(gameObject, value => { CanvasGroup.alpha = value; }, CanvasGroup.alpha, 1.0f,
                    HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { TopPanelRectTransform.anchoredPosition = value; }, TopPanelRectTransform.anchoredPosition, Vector2.zero, HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { BottomPanelRectTransform.anchoredPosition = value; }, BottomPanelRectTransform.anchoredPosition, Vector2.zero, HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { _card3DPivot2DRectTransform.anchoredPosition = value; }, _card3DPivot2DRectTransform.anchoredPosition, new Vector2(0, 25.0f), HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);

            card3D.SlideToPivotPosition();
            // Undoes ShrinkSize, which may have left the card at half size.
            card3D.transform.localScale = Vector3.one;

            IsInputActive = true;

            PlayCard3DAnimation();
        }

        /// <summary>
        /// Panels and pivot move into the view's target rects while the card is tweened to
        /// SourceCard3DTargetTransform over Card3DSlideTweenDuration. On completion the card is
        /// snapped exactly onto the target, reparented to it and its rotation cleared, so it stops
        /// belonging to this entry's layout.
        /// </summary>
        public void PlaySlidingToCenterAnimation(RectTransform topPanelTarget, RectTransform card3DPivotTarget, RectTransform bottomPanelTarget)
        {
            MoveTopAndBottomPanelsToTarget(topPanelTarget, card3DPivotTarget, bottomPanelTarget);

            // Set to false before the tween below starts writing the card's position every frame.
            card3D.IsFollowingPivot = false;
            LeanTween.value(gameObject, (value) => { card3D.transform.position = value; }, card3D.transform.position, _sourceView.SourceCard3DTargetTransform.position, Card3DSlideTweenDuration)
                .setEase(Card3DSlideTweenCurve)
                .setOnComplete(() =>
                {
                    card3D.transform.position = _sourceView.SourceCard3DTargetTransform.position;
                    card3D.transform.SetParent(_sourceView.SourceCard3DTargetTransform);
                    card3D.transform.rotation = Quaternion.identity;
                });
        }

        /// <summary>
        /// Pushes the card pivot up to anchored (0,800) over Hide3DCardTweenDuration while
        /// HideUIElements fades and parts the panels. RestartState reverses both.
        /// </summary>
        public void PlayHideAnimation()
        {
            LeanTween.value(gameObject, (value) => { _card3DPivot2DRectTransform.anchoredPosition = value; }, _card3DPivot2DRectTransform.anchoredPosition, new Vector2(0, 800.0f), Hide3DCardTweenDuration)
                .setEase(Hide3DCardTweenCurve);

            HideUIElements();
        }

        public void StopCard3DAnimation()
        {
            card3D.StopIdleAnimation();
            card3D.IsFollowingPivot = false;
        }

        /// <summary>
        /// Waits 0.4 s, then scales the card to half size over 0.1 s. RestartState sets the scale
        /// back to one.
        /// </summary>
        public void ShrinkSize()
        {
            LeanTween.scale(card3D.gameObject, Vector3.one * 0.5f, 0.1f).setDelay(0.4f);
        }

        public void PlayCard3DAnimation()
        {
            card3D.PlayIdleAnimation();
        }

        /// <summary>
        /// Starts from the rest values (alpha 1, panels at zero), not from the current ones. The
        /// top panel goes to +Hide3DCardPosition on y and the bottom to -Hide3DCardPosition. For
        /// example, 300 ends with the top at (0,300) and the bottom at (0,-300). On completion
        /// alpha is set to exactly 0.
        /// </summary>
        public void HideUIElements()
        {
            LeanTween.value(gameObject, value => { CanvasGroup.alpha = value; }, 1.0f, 0.0f,
                    HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve)
                .setOnComplete(() => { CanvasGroup.alpha = 0.0f; });
            LeanTween.value(gameObject, (value) => { TopPanelRectTransform.anchoredPosition = value; }, Vector2.zero, new Vector2(0, Hide3DCardPosition), HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { BottomPanelRectTransform.anchoredPosition = value; }, Vector2.zero, new Vector2(0, -Hide3DCardPosition), HideUIElementsTweenDuration)
                .setEase(HideUIElementsTweenCurve);
        }

        /// <summary>
        /// Reparents while keeping world positions, then tweens each anchoredPosition to zero so
        /// each element settles on its target's anchor. It uses Card3DSlideTweenDuration, so the
        /// panels arrive with the card, but eases with the UI curve.
        /// </summary>
        private void MoveTopAndBottomPanelsToTarget(RectTransform topPanelTarget, RectTransform card3DPivotTarget, RectTransform bottomPanelTarget)
        {
            TopPanelRectTransform.SetParent(topPanelTarget, true);
            BottomPanelRectTransform.SetParent(bottomPanelTarget, true);
            _card3DPivot2DRectTransform.SetParent(card3DPivotTarget, true);

            LeanTween.value(gameObject, (value) => { TopPanelRectTransform.anchoredPosition = value; }, TopPanelRectTransform.anchoredPosition, Vector2.zero, Card3DSlideTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { BottomPanelRectTransform.anchoredPosition = value; }, BottomPanelRectTransform.anchoredPosition, Vector2.zero, Card3DSlideTweenDuration)
                .setEase(HideUIElementsTweenCurve);
            LeanTween.value(gameObject, (value) => { _card3DPivot2DRectTransform.anchoredPosition = value; }, _card3DPivot2DRectTransform.anchoredPosition, Vector2.zero, Card3DSlideTweenDuration)
                .setEase(HideUIElementsTweenCurve);
        }

        /// <summary>
        /// Credits wins whenever its cost is positive; otherwise Sparks is used. For example,
        /// Credits 0 and Sparks 50 gives Sparks, while Credits 10 gives Credits whatever Sparks is.
        /// With no Costs, the previous _currency is kept.
        /// </summary>
        private void SetCurrencyType(SourceDetails data)
        {
            if (data.Costs == null)
            {
                return;
            }

            if (data.Costs.Credits > 0)
            {
                _currency = Currencies.Credits;
                return;    
            } 
            _currency = Currencies.Sparks;
        }

        private void PopulateTopPanel(SourceDetails data)
        {
            // Material is picked per source id from the assets collection.
            TopPanelImage.material = SourceAssetsCollection.GetUITopPanelMaterial(data.SourceId);

            // The same id, turned into a string, is looked up twice: with the Desc key for the
            // name and the Info key for the description.
            var nameText = _localizationController.GetTranslation($"{data.SourceId}", "Packages/SourceEvent/Desc");
            var infoText = _localizationController.GetTranslation($"{data.SourceId}", "Packages/SourceEvent/Info");

            NameLabel.text = nameText;
            DescriptionLabel.text = infoText;
        }

        /// <summary>
        /// In the free case the panel shows remaining over daily uses, for example 2 and 3 bound
        /// into the localized fraction. In the paid case it shows no count and stays visible only
        /// while a countdown to the next free use runs.
        /// </summary>
        private void PopulateBottomPanel(SourceDetails details, SourceData data)
        {
            string usesAmountString = string.Empty;
            BottomInfoPanelGameObject.SetActive(true);
            if (_sourceController.IsSourceAvailableFree(data))
            {
                usesAmountString += ScriptLocalization.Parameter.Fraction
                    .BindLocalizedValues("AMOUNT_NOMINATOR", data.RemainingUses.ToString())
                    .BindLocalizedValues("AMOUNT_DENOMINATOR", details.UsesPerDay.ToString());

                // When every daily use is left, nothing is recharging, so no countdown is shown.
                if (data.RemainingUses == details.UsesPerDay)
                {
                    TimerPanelGameObject.SetActive(false);
                }
                else
                {
                    TimerPanelGameObject.SetActive(true);
                    var duration = _sourceController.GetSourceNextFreeAvailableInSeconds(data);
                    // The panel was just enabled, but it is hidden again when the controller
                    // reports no wait left.
                    if (duration > 0)
                    {
                        TimerPanelGameObject.SetActive(true);
                        // The countdown starts at the current local time with the controller's
                        // remaining seconds. When it ends, TimerLabel_OnTimerComplete runs.
                        TimerLabel.SetTimer(DateTime.Now, (float)duration);
                    }
                    else
                    {
                        TimerPanelGameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Not free, so there is no use count to show. The info panel is only kept for a
                // positive countdown.
                usesAmountString = string.Empty;

                var duration = _sourceController.GetSourceNextFreeAvailableInSeconds(data);
                if (duration > 0)
                {
                    TimerLabel.SetTimer(DateTime.Now, (float)duration);
                    TimerPanelGameObject.SetActive(true);
                    BottomInfoPanelGameObject.SetActive(true);
                }
                else
                {
                    BottomInfoPanelGameObject.SetActive(false);                    
                }
            }

            UsesAmountLabel.text = usesAmountString;

            // Each population starts its own delayed rebuild.
            StartCoroutine(DelayedLayoutRebuild());
        }
        
        //its width depends on texture size of the image and LayoutElement and SizeFitter update on the same frame, so a delay was needed.
        private IEnumerator DelayedLayoutRebuild()
        {
            // Waits half a second, then rebuilds the info and timer panels. Unity stops the
            // coroutine if this object is destroyed before then.
            yield return new WaitForSeconds(0.5f);
            LayoutRebuilder.ForceRebuildLayoutImmediate(BottomInfoPanelRectTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(TimerPanelGameObject.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Exactly one of the free and purchase buttons ends up active, and _isFreeAvailable
        /// records which. With Costs null, the cost label and icons keep their previous state.
        /// </summary>
        private void PopulateButtons(SourceDetails details, SourceData data)
        {
            if (_sourceController.IsSourceAvailableFree(data))
            {
                FreeButtonGameObject.SetActive(true);
                _isFreeAvailable = true;
                PurchaseButtonGameObject.SetActive(false);
            }
            else
            {
                FreeButtonGameObject.SetActive(false);
                _isFreeAvailable = false;
                PurchaseButtonGameObject.SetActive(true);
            }
            
            if (details.Costs == null)
            {
                return;
            }

            // The label shows the cost in the currency SetCurrencyType chose, formatted with the
            // localized balance format.
            switch (_currency)
            {
                case Currencies.Sparks:
                    PurchaseButtonCostLabel.text = details.Costs.Sparks.ToString(ScriptLocalization.Parameter.balanceFormat);
                    break;
                case Currencies.Credits:
                    PurchaseButtonCostLabel.text = details.Costs.Credits.ToString(ScriptLocalization.Parameter.balanceFormat);
                    break;
            }
            
            // Uses the same Credits > 0 rule as SetCurrencyType, so the icon always matches the
            // cost label.
            if (details.Costs.Credits > 0)
            {
                PurchaseButtonCreditsIconGameObject.SetActive(true);
                PurchaseButtonSparksIconGameObject.SetActive(false);
            }
            else
            {
                PurchaseButtonSparksIconGameObject.SetActive(true);
                PurchaseButtonCreditsIconGameObject.SetActive(false);
            }

            // Rebuilt at once so the button resizes to the new cost text in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(PurchaseButtonRectTransform);
        }

        private void ShowDetailedInfo()
        {
            // Fires a notice popup on the signal bus with the localized info text and an OK
            // button. It reads SourceData.SourceId, so a source must have been set.
            var infoNotice = new NoticePopup.Signal(_localizationController.GetTranslation($"{SourceData.SourceId}", "Packages/SourceEvent/Info"), ButtonTextId.Ok);
            _signalBus.Fire(infoNotice);
        }

        /// <summary>
        /// Spawns a fresh card from the prefab as a scene root. It is bound to the camera, this
        /// entry, the 2D pivot it tracks and the positioning wall collider.
        /// </summary>
        private void PopulateCard3DObject(SourceDetails data)
        {
            if (card3D != null)
            {
                card3D.Dispose();
            }
            
            var card3DSpawnContainer = Instantiate(_card3DPrefab);
            card3D = card3DSpawnContainer.GetComponent<Card3D>();
            card3D.Initialize(_sourceEntryData.Camera, this, _card3DPivot2DRectTransform, _sourceEntryData.Card3DPositioningWallBoxCollider);
        }

        private void TimerLabel_OnTimerComplete(object sender, TimerCompleteArgs args)
        {
            // Completions on inactive entries are ignored. Otherwise the controller is asked to
            // refresh this source's details by id.
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            _sourceController.RequestUpdatedDetails(Index);
        }
    }

    /// <summary>
    /// The static delegate carries opening-animation stages to any listener. Raising an event does
    /// nothing when no one is subscribed. Because the field is public, assigning with = replaces
    /// every other subscriber, and static subscribers stay attached until they remove themselves.
    /// </summary>
    public static class SourceEventHub
    {
        public enum SourceAnimationState
        {
            StartedOpening,
            ContainerExploded,
            FinishedOpening
        }
        public static Action<SourceAnimationState> OnSourceAnimationStateChanged;

        public static void TriggerSourceAnimationStateChangedEvent(SourceAnimationState state)
        {
            OnSourceAnimationStateChanged?.Invoke(state);
        }
    }
}
