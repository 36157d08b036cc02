/*
 * Draws a status card that floats over a battle unit: a stacked health and shield bar, a two-part
 * fusion bar and an optional marker card with pilot data. Bar segments are fractions of MaxSum
 * (HealthMax + ShieldMax), drawn by SetImage, which stretches an image's anchors between a start
 * and end fraction and mirrors them when RightToLeft is set. SetHealth, TakeHealing and SetFusion
 * store new values and either redraw at once or run LeanTween animations. SetTarget binds the card
 * to a world transform and fades it in; Update then follows that transform in canvas space and
 * hides the card once the target is gone or inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Squads;
using CaldaNex.Extensions.Foriero;
using CaldaNex.Interfaces;
using CaldaNex.View.Formation;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

namespace CaldaNex.View.Battle
{
    public class UnitStatusCard : MonoBehaviour
    {
        private IGameItemController _gameItemController;
        private IStatController _statController;
        private IBattleController _battleController;
        private IAssetController _assetController;
        private Canvas _canvas;
        private Camera _mainCamera;

        /// <summary>
        /// Template cloned by SetHealthSpacers, one clone per full 100 points of MaxSum, each
        /// placed under the template's parent.
        /// </summary>
        public GameObject HealthMarkerGameObject;
        [TabGroup("Parameters")] public Vector2 Offset = new Vector2(0f, 10f);
        /// <summary>
        /// When true, SetImage mirrors every bar so it fills from the right edge.
        /// </summary>
        public bool RightToLeft;
        public UnitMarkerCard MarkerCard;
        /// <summary>
        /// Chooses whether SetMarkerCardData searches the attacking or the defending squad for this
        /// card's unit.
        /// </summary>
        public bool IsAttacker;
        
        /// <summary>
        /// TakeHealing writes the pre-heal health here; the shield segment begins after
        /// HealthActual plus this amount, as in HealthDamageEnd and AnimateShield.
        /// </summary>
        [TabGroup("Health")] public float Health;
        [TabGroup("Health")] public float HealthMax;
        /// <summary>
        /// Current health; SetHealth stores it unclamped, and only the copy used by the animations
        /// is clamped to HealthMax.
        /// </summary>
        [TabGroup("Health")] public float HealthActual;
        [TabGroup("Health")] public float Shield;
        [TabGroup("Health")] public float ShieldMax;
        [TabGroup("Health")] public float ShieldActual;
        /// <summary>
        /// Floor on the health fill while health is above zero, so a nearly dead unit still shows a
        /// sliver: 1 health out of a MaxSum of 1000 gives 0.001, drawn as 0.05.
        /// </summary>
        [TabGroup("Health")]
        [Range(0f, 1f)]
        public float MinimumFillPercentIfAlive = 0.05f;

        /// <summary>
        /// Last value passed to SetFusion; each full 100 points is one charge level, and the four
        /// gradients below colour the levels in UpdateFusionGradient.
        /// </summary>
        [TabGroup("Energy")] public float Fusion;
        [TabGroup("Energy")] public GradientKey ZeroChargeGradient;
        [TabGroup("Energy")] public GradientKey FirstChargeGradient;
        [TabGroup("Energy")] public GradientKey SecondChargeGradient;
        [TabGroup("Energy")] public GradientKey MaxChargeGradient;

        [TabGroup("Parameters")] public float AnimationDuration = 0.5f;
        [TabGroup("Parameters")] public float FadeAnimationDuration = 0.25f;

        [TabGroup("Bindings")] public Image healthImage;
        [TabGroup("Bindings")] public Image damageImage;
        [TabGroup("Bindings")] public Image shieldImage;
        [TabGroup("Bindings")] public Image shieldDamageImage;
        [TabGroup("Bindings")] public Image energyImage;
        [TabGroup("Bindings")] public Image energyRightImage;
        [TabGroup("Bindings")] public CanvasGroup CanvasGroup;

        /// <summary>
        /// Clones made by SetHealthSpacers; they are destroyed and rebuilt whenever the maximum
        /// health or shield changes.
        /// </summary>
        private List<GameObject> _healthSeparators = new List<GameObject>();

        /// <summary>
        /// Worked example: HealthMax 800, ShieldMax 200, HealthActual 400, Health 0 and
        /// ShieldActual 100 give a health fill over 0 to 0.4 and a shield fill over 0.4 to 0.5.
        /// </summary>
        private float HealthEnd => HealthActual / this.MaxSum;
        private float HealthDamageEnd => this.HealthEnd + this.Health / this.MaxSum;
        private float ShieldStart => this.HealthDamageEnd;
        private float ShieldEnd => this.HealthDamageEnd + this.ShieldActual / this.MaxSum;

        private float MaxSum => HealthMax + ShieldMax;

        private int _energyIndex;
        private bool _countingUp;
        /// <summary>
        /// Held so that switching targets can cancel an unfinished fade before starting a new one.
        /// </summary>
        private LTDescr _fadeTween;
        /// <summary>
        /// World object the card follows; when it is null or inactive, Update hides the card.
        /// </summary>
        private Transform _targetTransform;

        [Inject]
        public void Construct(
            IGameItemController gameItemController,
            IStatController statController,
            IBattleController battleController,
            IAssetController assetController,
            UiCanvas uiCanvas)
        {
            _battleController = battleController;
            _statController = statController;
            _gameItemController = gameItemController;
            _assetController = assetController;
            _canvas = uiCanvas.GetComponent<Canvas>();
            
            // Each material is copied so later changes to one card's material leave the shared
            // asset alone; every image starts hidden until a SetImage call enables it again.
            if (healthImage && healthImage.material)
            {
                healthImage.material = Instantiate(healthImage.material);
                healthImage.enabled = false;
            }

            if (damageImage && damageImage.material)
            {
                damageImage.material = Instantiate(damageImage.material);
                damageImage.enabled = false;
            }

            if (shieldImage && shieldImage.material)
            {
                shieldImage.material = Instantiate(shieldImage.material);
                shieldImage.enabled = false;
            }

            if (shieldDamageImage && shieldDamageImage.material)
            {
                shieldDamageImage.material = Instantiate(shieldDamageImage.material);
                shieldDamageImage.enabled = false;
            }


            if (energyImage && energyImage.material)
            {
                energyImage.material = Instantiate(energyImage.material);
                energyImage.enabled = false;
            }

            if (energyRightImage && energyRightImage.material)
            {
                energyRightImage.material = Instantiate(energyRightImage.material);
                energyRightImage.enabled = false;
            }


            // Cached once; if there is no main camera, SetPositionOnTarget does nothing.
            _mainCamera = Camera.main;
        }

        private void Update()
        {
            if (_targetTransform != null && _targetTransform.gameObject.activeInHierarchy)
            {
                SetPositionOnTarget();
            }
            else
            {
                Hide();
            }
        }

        public void SetHealth(float health, float shield, bool animate, float? maxHealth = null, float? maxShield = null)
        {
            var shouldUpdateMarkerGameObjects = false;
            // A maximum changes only when one is passed and it differs beyond float tolerance, and
            // only then are the separators rebuilt.
            if (maxHealth.HasValue && !Mathf.Approximately(HealthMax, maxHealth.Value))
            {
                HealthMax = maxHealth.Value;
                shouldUpdateMarkerGameObjects = true;
            }

            if (maxShield.HasValue && !Mathf.Approximately(ShieldMax, maxShield.Value))
            {
                ShieldMax = maxShield.Value;
                shouldUpdateMarkerGameObjects = true;
            }

            if (shouldUpdateMarkerGameObjects)
            {
                SetHealthSpacers();
            }

            // The old values are captured before being overwritten so the animations can start
            // from them.
            var current = HealthActual;
            var currentShield = ShieldActual;
            
            HealthActual = health;
            ShieldActual = shield;
            // Only the health used by the animations is clamped to 0..HealthMax; the shield is
            // passed on as given.
            var newHealth = Mathf.Clamp(this.HealthActual, 0, this.HealthMax);
            var newShield = ShieldActual;
            
            // The animated path draws the lost slice, starts its delayed shrink, snaps the health
            // fill to the new value and runs the shield tween; the other path only redraws from
            // the stored fields.
            if (animate)
            {
                InitializeDamage(current, newHealth);
                AnimateDamage(current, newHealth);

                InitializeHealth(newHealth);
                AnimateShield(currentShield, newShield);
            }
            else
            {
                UpdateHealthGradient();
            }
        }
        
        private void SetHealthSpacers()
        {
            foreach (var gameObject in _healthSeparators)
            {
                Destroy(gameObject);
            }

            _healthSeparators = new List<GameObject>();

            if (HealthMarkerGameObject == null)
            {
                return;
            }

            // The cast applies to MaxSum before the integer division, so HealthMax 450 plus
            // ShieldMax 100 gives 550 and then 5 sections, and any total under 100 gives none.
            var sections = (int) MaxSum / 100;

            if (sections == 0) return;

            // The parent's width is split evenly, so with 5 sections the separators sit at 0, w,
            // 2w, 3w and 4w, where w is a fifth of that width.
            var width = (HealthMarkerGameObject.transform.parent as RectTransform).GetWidth() / sections;

            for (var i = 0; i < sections || i < _healthSeparators.Count; i++)
            {
                if (i >= sections)
                {
                    Destroy(_healthSeparators[i]);
                }
                else if (i >= _healthSeparators.Count)
                {
                    var gameObject = Instantiate(HealthMarkerGameObject);
                    gameObject.transform.SetParent(HealthMarkerGameObject.transform.parent);
                    gameObject.transform.localScale = Vector3.one;
                    gameObject.SetActive(true);
                    _healthSeparators.Add(gameObject);
                }

                if (_healthSeparators[i] != null)
                {
                    (_healthSeparators[i].transform as RectTransform).anchoredPosition = new Vector2(width * i, 0f);
                }
            }

            _healthSeparators = _healthSeparators.Where(h => h != null).ToList();
        }
        
        /// <summary>
        /// When animated, the tween passes intermediate values from the old to the new fusion into
        /// UpdateFusionGradient, so the bar and its colours can change level during the animation.
        /// </summary>
        public void SetFusion(float fusion, bool animate)
        {
            var current = Fusion;
            Fusion = fusion;
            var newFusion = Fusion;

            if (animate)
            {
                LeanTween
                    .value(gameObject, UpdateFusionGradient, current, newFusion, AnimationDuration * Time.timeScale)
                    .setEase(LeanTweenType.easeOutCubic);
            }
            else
            {
                UpdateFusionGradient(Fusion);
            }
        }

        /// <summary>
        /// Fractions are clamped to 0..1 and written as anchors, and the offsets are zeroed so the
        /// image covers exactly that span; with RightToLeft a span of 0.2 to 0.5 becomes anchors
        /// 0.5 to 0.8.
        /// </summary>
        private void SetImage(Image image, float start, float end, bool enable)
        {
            image.enabled = enable;

            start = Mathf.Clamp(start, 0f, 1f);
            end = Mathf.Clamp(end, 0f, 1f);

            if (!RightToLeft)
            {
                image.rectTransform.anchorMin = new Vector2(start, 0f);
                image.rectTransform.anchorMax = new Vector2(end, 1f);
            }
            else
            {
                image.rectTransform.anchorMax = new Vector2(1f - start, 1f);
                image.rectTransform.anchorMin = new Vector2(1f - end, 0f);
            }

            image.rectTransform.offsetMin = Vector2.zero;
            image.rectTransform.offsetMax = Vector2.zero;
        }

        private void UpdateHealthGradient()
        {
            // Mathf.Clamp returns the minimum when the value is below it, so any positive
            // HealthEnd under MinimumFillPercentIfAlive is drawn at that minimum, while zero or
            // less stays empty.
            SetImage(healthImage, 0f, Mathf.Clamp(this.HealthEnd, this.HealthEnd <= 0f ? 0f : this.MinimumFillPercentIfAlive, this.HealthEnd), HealthActual > 0);
            SetImage(shieldImage, ShieldStart, ShieldEnd, ShieldActual > 0);
        }

        private void UpdateFusionGradient(float fusionValue)
        {
            // The ratio is the progress within the current level: 250 gives 0.5, so the left image
            // covers 0 to 0.5 with MaxChargeGradient and the right covers 0.5 to 1 with
            // SecondChargeGradient. At exactly 100 the left image is empty and the right one is
            // full, using FirstChargeGradient.
            var fusionRatio = (fusionValue % 100f) / 100f;

            SetImage(energyImage, 0f, fusionRatio, true);
            SetImage(energyRightImage, fusionRatio, 1f, true);

            if (fusionValue < 100f)
            {
                energyImage.GetComponent<Gradient3>().Gradient = FirstChargeGradient;
                energyRightImage.GetComponent<Gradient3>().Gradient = ZeroChargeGradient;
            }
            else if (fusionValue >= 100f && fusionValue < 200f)
            {
                energyImage.GetComponent<Gradient3>().Gradient = SecondChargeGradient;
                energyRightImage.GetComponent<Gradient3>().Gradient = FirstChargeGradient;
            }
            else
            {
                energyImage.GetComponent<Gradient3>().Gradient = MaxChargeGradient;
                energyRightImage.GetComponent<Gradient3>().Gradient = SecondChargeGradient;
            }
        }

        /// <summary>
        /// Absolute values are used, so a negative delta still heals; the pre-heal values are kept
        /// in Health and Shield, and the new ones are capped at their maximums before the animated
        /// redraw.
        /// </summary>
        public void TakeHealing(float healthDelta, float shield)
        {
            var addedHealth = Mathf.Abs(healthDelta);
            var addedShield = Mathf.Abs(shield);

            Shield = ShieldActual;
            ShieldActual = Mathf.Clamp(ShieldActual + addedShield, 0, ShieldMax);

            Health = HealthActual;
            HealthActual = Mathf.Clamp(HealthActual + addedHealth, 0, HealthMax);

            SetHealth(this.HealthActual, this.ShieldActual, true);
        }

        /// <summary>
        /// The fade restarts only when the target changes; passing true to cancel runs the old
        /// tween's completion, which sets alpha to 1 before it is reset to 0.
        /// </summary>
        public void SetTarget(Transform transformTarget)
        {
            if (_targetTransform != transformTarget)
            {
                if (_fadeTween != null)
                {
                    LeanTween.cancel(_fadeTween.uniqueId, true);
                }
                
                CanvasGroup.alpha = 0f;
                _fadeTween = LeanTween
                    .value(gameObject, value => { CanvasGroup.alpha = value; }, 0f, 1f,
                        this.FadeAnimationDuration * Time.timeScale)
                    .setOnComplete(() => { CanvasGroup.alpha = 1f; });
                _targetTransform = transformTarget;
            }

            // Once the fade has finished, alpha is forced to full so a repeat call with the same
            // target leaves the card fully visible.
            if (_fadeTween != null && !LeanTween.isTweening(_fadeTween.uniqueId))
            {
                CanvasGroup.alpha = 1f;
            }

            SetPositionOnTarget();
            SetMarkerCardData();
            // Activation comes last, after positioning and data, so Update resumes following the
            // target from a correct spot.
            this.gameObject.SetActive(true);
        }
        
        public void SetMarkerCardData()
        {
            if (MarkerCard == null) return;
            
            MarkerCard.DisableRepositioning = true;
            MarkerCard.gameObject.SetActive(true);
            
            // The target must carry a GuardObject; its LocationInt is matched against each unit's
            // first location as Column * 3 + Row, so column 2, row 1 gives 7.
            var guardObject = _targetTransform.GetComponent<GuardObject>();

            var squad = IsAttacker ? _battleController.BattleData.AttackingSquad : _battleController.BattleData.DefendingSquad;
            
            var unit = squad.Units
                .FirstOrDefault(value => value.Locations.First().Value.Column * 3 + value.Locations.First().Value.Row == guardObject.LocationInt);
            
            var pilot = _gameItemController.GetItem(unit.Pilot);

            MarkerCard.Pilot = _assetController.GetItemIcon(pilot.ItemID);
            // A pilot with no star rating is treated as one star, and a squad whose IsPIBS is
            // unset counts as false; the unit rating is shown with two decimals.
            MarkerCard.Quality = _assetController.GetQualityMaterial(CaldaNex.Data.Equipment.ItemQualityConverter.ConvertStarRating(pilot.StarRating ?? 1));
            MarkerCard.StarRating = _statController.CalculateUnitStarRating(unit, squad.IsPIBS ?? false).ToString("F2");
        }

        // Adjust the position according to target, canvas, reference camera and optional offset
        private void SetPositionOnTarget()
        {
            if (_mainCamera == null || _canvas == null)
            {
                return;
            }

            var rectTransform = _canvas.GetComponent<RectTransform>();
            var temporaryPosition = _mainCamera.WorldToViewportPoint(_targetTransform.position + (Vector3) Offset);
            // Viewport coordinates (0..1) are shifted to a canvas-centred position: on a canvas
            // 1920 wide, viewport x 0.75 gives 0.75 * 1920 - 960 = 480.
            var position = new Vector2(temporaryPosition.x * rectTransform.sizeDelta.x - rectTransform.sizeDelta.x * 0.5f,
                temporaryPosition.y * rectTransform.sizeDelta.y - rectTransform.sizeDelta.y * 0.5f);

            GetComponent<RectTransform>().anchoredPosition = position;
        }

        /// <summary>
        /// Deactivating this object also stops its Update, so the card stays hidden until SetTarget
        /// activates it again.
        /// </summary>
        private void Hide()
        {
            if (gameObject.activeInHierarchy)
            {
                this.gameObject.SetActive(false);
            }
        }

        private void InitializeHealth(float health)
        {
            SetImage(healthImage, 0f,
                Mathf.Clamp(health / this.MaxSum, health / this.MaxSum <= 0f ? 0f : this.MinimumFillPercentIfAlive,
                    health / this.MaxSum), health > 0);
        }

        private void AnimateHealth(float healthBefore, float healthAfter)
        {
            LeanTween
                .value(gameObject, value =>
                {
                    SetImage(healthImage, 0f,
                        Mathf.Clamp(value / this.MaxSum, value / this.MaxSum <= 0f ? 0f : this.MinimumFillPercentIfAlive,
                            value / this.MaxSum), value > 0);
                }, healthBefore, healthAfter, AnimationDuration * Time.timeScale)
                .setEase(LeanTweenType.easeOutCubic);
        }

        /// <summary>
        /// Shows the slice lost between the new and the old health: 600 falling to 450 with a
        /// MaxSum of 1000 covers 0.45 to 0.6.
        /// </summary>
        private void InitializeDamage(float healthBefore, float healthAfter)
        {
            SetImage(damageImage, healthAfter / this.MaxSum, healthBefore / this.MaxSum, true);
        }

        /// <summary>
        /// After waiting one AnimationDuration, the slice's far edge slides from the old fraction
        /// to the new one until the slice is gone, and the image is then hidden.
        /// </summary>
        private void AnimateDamage(float healthBefore, float healthAfter)
        {
            LeanTween
                .value(gameObject,
                    value => { SetImage(damageImage, healthAfter / this.MaxSum, value, true); },
                    healthBefore / this.MaxSum, healthAfter / this.MaxSum, AnimationDuration * Time.timeScale)
                .setDelay(AnimationDuration * Time.timeScale)
                .setEase(LeanTweenType.easeOutCubic)
                .setOnComplete(() =>
                {
                    damageImage.enabled = false;
                });
        }

        private void AnimateShield(float shieldBefore, float shieldAfter)
        {
            LeanTween
                .value(gameObject,
                    value =>
                    {
                        // The shield tween value is not used; each frame redraws from the current
                        // HealthActual, Health and ShieldActual.
                        SetImage(shieldImage, HealthActual / this.MaxSum + Health / this.MaxSum,
                            HealthActual / this.MaxSum + Health / this.MaxSum + ShieldActual / this.MaxSum, ShieldActual > 0);
                    }, shieldBefore, shieldAfter, AnimationDuration * Time.timeScale)
                .setEase(LeanTweenType.easeOutCubic);
        }
    }
}
