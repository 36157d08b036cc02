/*
 * Screen-space card showing a unit's pilot image, quality border and star rating, kept over a
 * world-space target. Each frame Update turns the target's world position into a screen point
 * through the main camera. It then adds an offset that depends on the current formation view mode,
 * which arrives as a signal over the signal bus. Assigning Target also shows or hides the card.
 * The card hides itself whenever the target is gone.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Formation
{
    public class UnitMarkerCard : MonoBehaviour, IInitializable, IDisposable
    {
        #region Components

        [SerializeField]
        private Image _pilotImage;
        [SerializeField]
        private Image _pilotBorder;
        [SerializeField]
        private TextMeshProUGUI _starRating;

        #endregion
        #region Data

        /// <summary>
        /// Added to the anchored position in Overview mode; Placement mode adds
        /// _placementModeOffset instead.
        /// </summary>
        [SerializeField]
        private Vector2 _overviewModeOffset;

        [SerializeField]
        private Vector2 _placementModeOffset;

        private Transform _target;
        private Camera _mainCamera;
        private RectTransform _rectTransform;

        /// <summary>
        /// While true, Update does nothing at all, including hiding the card when its target is
        /// gone.
        /// </summary>
        public bool DisableRepositioning = false;

        /// <summary>
        /// Placement until the first mode-changed signal arrives.
        /// </summary>
        private FormationViewMode _formationViewMode = FormationViewMode.Placement;

        #endregion
        #region Properties

        public Sprite Pilot
        {
            // Setting overrideSprite leaves the Image's own sprite untouched.
            set => _pilotImage.overrideSprite = value;
        }

        public Material Quality
        {
            set => _pilotBorder.material = value;
        }

        public string StarRating
        {
            set => _starRating.text = value;
        }

        public Transform Target
        {
            get => _target;
            set
            {
                _target = value;
                // The Transform converts to bool, so a null or destroyed target hides the card and
                // a live one shows it.
                gameObject.SetActive(value);
            }
        }

        #endregion

        private SignalBus _signalBus;

        [Inject]
        public void Construct(
            SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            // Subscribed through Zenject's IInitializable hook; Dispose removes it, and
            // TryUnsubscribe does not throw if it was never added.
            _signalBus.Subscribe<FormationViewModeChangedSignal>(OnFormationViewModeChanged);
        }

        public void Dispose()
        {
            _signalBus.TryUnsubscribe<FormationViewModeChangedSignal>(OnFormationViewModeChanged);
        }

        private void Update()
        {
            if (DisableRepositioning)
            {
                return;
            }

            // Unity's bool check also catches a destroyed target, so the card hides once its
            // unit's object is gone.
            if (!Target)
            {
                gameObject.SetActive(false);
                return;
            }

            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            // On the frame the camera is first cached the card is not moved; positioning starts on
            // the next frame.
            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }
            else
            {
                // Setting the world position to the screen point puts the card over the target;
                // the offset is then added on top, in anchored units.
                transform.position = _mainCamera.WorldToScreenPoint(Target.position);

                _rectTransform.anchoredPosition += _formationViewMode == FormationViewMode.Overview ? _overviewModeOffset : _placementModeOffset;
            }
        }

        private void OnFormationViewModeChanged(FormationViewModeChangedSignal signal)
        {
            _formationViewMode = signal.Mode;

        }
    }
}
