/*
 * Turns horizontal mouse or touch drags into movement along a row of equally spaced elements. It
 * tracks a continuous HorizontalPosition and a discrete Index and raises UnityEvents when either
 * changes. Update reads input, using the mouse in the editor and the first touch elsewhere, and
 * routes it through HandleDragBegin, HandleDrag and HandleDragEnd. On release, the position snaps
 * to the nearest element with a LeanTween animation. While a tween runs, _isInTransition blocks
 * input, GoToTargetIndex and the next/previous jumps. Element spacing is either a fixed width or a
 * fraction of the screen width.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using CaldaNex.View.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenject;

namespace CaldaNex.Components
{
    public class DragControl : MonoBehaviour
    {
        [Serializable]
        public class IntUnityEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class FloatUnityEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// Runtime settings for Initialize, which copies them over the serialized fields of the
        /// same names.
        /// </summary>
        public struct Data
        {
            public bool InvertDragHorizontal;
            public bool InvertIndexHorizontal;
            public bool ImmediateIndexChange;
            public float DragStartThreshold;
            public float SnapSpeed;
            public bool UseElementWidth;
            public float ElementWidth;
            public float ElementWidthToScreenWidthPercentage;
            public float InputCoefficient;
            public float ClampCoefficient;
            public int StartingIndex;
            public int ElementsCount;
        }

        /// <summary>
        /// Both are read in JumpToTargetIndex, where a running tutorial limits the reachable
        /// indices and a signal is fired.
        /// </summary>
        [Inject] private SignalBus _signalBus;
        [Inject] private IFTUEController _ftueController;

        [SerializeField] [Tooltip("Displays debug objects.")]
        private bool _debug;

        /// <summary>
        /// When set, a press over a UI element that has no IClickHandler does not start a drag.
        /// </summary>
        [SerializeField] private bool _checkOnUIObject;

        [Space] [SerializeField] [Tooltip("Invert the drag direction.")]
        private bool _invertDragHorizontal;

        [SerializeField] [Tooltip("Invert the index starting position from left to right.")]
        private bool _invertIndexHorizontal;

        [SerializeField] [Tooltip("Changes the index immediately, without waiting for drag release.")]
        private bool _immediateIndexChange;

        [SerializeField] [Tooltip("Type of tweening method used for snap animation.")]
        private LeanTweenType _tweenType = LeanTweenType.easeOutQuad;

        [SerializeField] [Tooltip("Threshold to detect drag gesture.")]
        private float _dragStartThreshold = 10f;

        [SerializeField] [Tooltip("Snap transition speed.")]
        private float _snapSpeed = 0.4f;

        [SerializeField] [Tooltip("Directly use element width instead of screen percentage?")]
        private bool _useElementWidth;

        [SerializeField] [Tooltip("ElementWidth")]
        private float _elementWidth = 100;

        [SerializeField]
        [Tooltip("Percentage of an element's width to screen width. Value should be between 0 - 1.")]
        private float _elementWidthToScreenWidthPercentage = 0.5f;

        [SerializeField] [Tooltip("Used to convert input space to application space.")]
        private float _inputCoefficient = 1;

        [SerializeField] [Tooltip("Used for clamping the edge values. Multiplied by element width.")]
        private float _clampCoefficient = 1;

        [SerializeField] [Tooltip("Position which the indicator is first located at.")]
        private int _startingIndex;

        [SerializeField] [Tooltip("Number of elements.")]
        private int _elementsCount = 3;

        public UnityEvent OnSwipeLeft;
        public UnityEvent OnSwipeRight;

        public IntUnityEvent OnIndexChanged;
        public FloatUnityEvent OnHorizontalPositionChanged;
        public FloatUnityEvent OnHorizontalPositionRelativeToIndexChanged;

        private readonly List<GameObject> _debugIndexGameObjects = new List<GameObject>();

        private Vector2 _inputDownPosition;
        private Vector2 _inputPosition;
        private int _index;
        private float _horizontalPosition;
        /// <summary>
        /// Counts the index steps already applied during the current drag by immediate index
        /// changes. HandleDrag subtracts it, so the position is always measured from the index
        /// where the drag began.
        /// </summary>
        private int _indexDelta;

        private LTDescr _tween;
        private GameObject _debugIndicatorGameObject;

        private bool _isInTransition;
        private bool _isDownProcessed;

        public float HorizontalPosition
        {
            get => _horizontalPosition;
            private set
            {
                _horizontalPosition = value;
                OnHorizontalPositionChanged?.Invoke(value);
                OnHorizontalPositionRelativeToIndexChanged?.Invoke(HorizontalPositionRelativeToIndex);
            }
        }

        public int Index
        {
            get => _index;
            private set
            {
                _index = value;
                OnIndexChanged?.Invoke(_index);
            }
        }

        /// <summary>
        /// Rounds to the nearest element by adding half a width before the integer cast, then
        /// clamps. With width 100 and no inversion, position 149 gives 1.99, which becomes 1, and
        /// 151 gives 2.01, which becomes 2. Negative values truncate toward zero, so -120 gives
        /// -0.7, which becomes 0.
        /// </summary>
        private int TargetIndex =>
            Mathf.Clamp((int)((HorizontalPosition * HorizontalIndexCoefficient + ElementWidth / 2f) / ElementWidth), 0,
                        _elementsCount - 1);

        private float HorizontalPositionDelta => (_inputPosition.x - _inputDownPosition.x) * HorizontalDragCoefficient;

        /// <summary>
        /// Offset from the resting position of the current index. For example, width 100, index 2
        /// and position 230 give 30.
        /// </summary>
        private float HorizontalPositionRelativeToIndex =>
            HorizontalPosition - Index * ElementWidth * HorizontalIndexCoefficient;

        /// <summary>
        /// In percentage mode the width follows Screen.width, so 0.5 on a 1080-pixel-wide screen
        /// gives 540.
        /// </summary>
        private float ElementWidth =>
            _useElementWidth ? _elementWidth : _elementWidthToScreenWidthPercentage * Screen.width;

        private float HorizontalIndexCoefficient => _invertIndexHorizontal ? -1 : 1;

        private float HorizontalDragCoefficient => _invertDragHorizontal ? -1 : 1;

        /// <summary>
        /// A drag counts only once the pointer is more than _dragStartThreshold pixels from the
        /// press point horizontally. Smaller moves leave the position unchanged, and a release then
        /// does not snap.
        /// </summary>
        private bool IsProcessHorizontalValid => Mathf.Abs(_inputDownPosition.x - _inputPosition.x) > _dragStartThreshold;

        private void Update()
        {
            if (_debug && _debugIndicatorGameObject != null)
            {
                _debugIndicatorGameObject.transform.localPosition = new Vector3(HorizontalPosition, 0f, 0f);
            }

            // Zero width, no elements, a starting index past the last element or a zero input
            // coefficient stop all input handling.
            if (Mathf.Approximately(ElementWidth, 0) ||
                _elementsCount == 0 ||
                _startingIndex > _elementsCount - 1 ||
                Mathf.Approximately(_inputCoefficient, 0))
            {
                return;
            }

            // No input is read while a snap or GoToTargetIndex tween is running.
            if (_isInTransition)
            {
                return;
            }

            if (Application.isEditor)
            {
                HandleEditorInput();
            }
            else
            {
                HandleTouchInput();
            }
        }

        public void Initialize(Data data)
        {
            _invertDragHorizontal = data.InvertDragHorizontal;
            _invertIndexHorizontal = data.InvertIndexHorizontal;
            _immediateIndexChange = data.ImmediateIndexChange;
            _dragStartThreshold = data.DragStartThreshold;
            _snapSpeed = data.SnapSpeed;
            _useElementWidth = data.UseElementWidth;
            _elementWidth = data.ElementWidth;
            // A non-positive percentage falls back to 0.1. A negative input coefficient falls back
            // to 0.1, and a negative element count falls back to 1. Zero is kept for both, which
            // makes Update skip input.
            _elementWidthToScreenWidthPercentage =
                data.ElementWidthToScreenWidthPercentage > 0 ? data.ElementWidthToScreenWidthPercentage : 0.1f;
            _inputCoefficient = data.InputCoefficient >= 0 ? data.InputCoefficient : 0.1f;
            _clampCoefficient = data.ClampCoefficient;
            _startingIndex = data.StartingIndex;
            _elementsCount = data.ElementsCount >= 0 ? data.ElementsCount : 1;

            // Writing the backing field sets the starting index without raising OnIndexChanged.
            // The position assignment below does raise the position events.
            _index = _startingIndex;
            HorizontalPosition = Index * ElementWidth * HorizontalIndexCoefficient;

            if (_debug)
            {
                InstantiateDebugObjects();
            }
        }

        public void Activate()
        {
            enabled = true;
        }

        public void Deactivate()
        {
            enabled = false;
        }

        /// <summary>
        /// Animates to the clamped index over the given duration with the configured easing, and is
        /// ignored while another tween runs. The index follows the position during the tween only
        /// when immediate index change is on. It is settled on completion before onComplete runs.
        /// </summary>
        public void GoToTargetIndex(int targetIndex, float duration, System.Action onComplete = null)
        {
            if (_isInTransition)
            {
                return;
            }

            var targetIndexClamped = Mathf.Clamp(targetIndex, 0, _elementsCount - 1);

            var start = HorizontalPosition;
            var end = targetIndexClamped * ElementWidth * HorizontalIndexCoefficient;

            _isInTransition = true;
            _tween = LeanTween.value(gameObject, x =>
            {
                HorizontalPosition = x;
                if (_immediateIndexChange)
                {
                    AssignTargetIndexToIndex();
                }
            }, start, end, duration).setOnComplete(() =>
            {
                HorizontalPosition = end;
                AssignTargetIndexToIndex();
                _isInTransition = false;
                onComplete?.Invoke();
            }).setEase(_tweenType);
        }

        /// <summary>
        /// Sets the index at once, then tweens the position to match. Unlike GoToTargetIndex, it
        /// does not check _isInTransition itself.
        /// </summary>
        public void JumpToTargetIndex(int targetIndex, System.Action onComplete = null)
        {
            bool isTutorial = _ftueController != null && _ftueController.TutorialIsInProgress;
            // During a tutorial only indices 0 and 1 can be reached. Ending the tween away from
            // index 0 fires the tutorial signal and disables this component.
            var targetIndexClamped = Mathf.Clamp(targetIndex, 0, (isTutorial) ? 1 : _elementsCount - 1);

            if (Index != targetIndexClamped)
            {
                Index = targetIndexClamped;
            }

            var start = HorizontalPosition;
            var end = targetIndexClamped * ElementWidth * HorizontalIndexCoefficient;
            // Duration grows with distance up to half an element. With width 100 and snap speed
            // 0.4, a 25-unit move takes 25 / 50 × 0.4 = 0.2 s, and anything over 50 units takes
            // the full 0.4 s.
            var duration = Mathf.Abs(end - start) > ElementWidth / 2f
                               ? _snapSpeed
                               : Mathf.Abs(end - start) / (ElementWidth / 2f) * _snapSpeed;

            _isInTransition = true;
            _tween = LeanTween.value(gameObject, x => { HorizontalPosition = x; }, start, end, duration)
                              .setOnComplete(() =>
                               {
                                   _isInTransition = false;
                                   if (isTutorial && Index != 0)
                                   {
                                       _signalBus?.Fire(new TutorialSignal(TutorialHooks
                                                                              .Equipment_User_Changed_Unit, false));
                                       Deactivate();
                                   }

                                   onComplete?.Invoke();
                               })
                              .setEase(_tweenType);
        }

        public void JumpToNextIndex()
        {
            if (_isInTransition)
            {
                return;
            }

            // Next is always one step toward larger positions, which is a lower index when index
            // order is inverted.
            var targetIndex = Index + (_invertIndexHorizontal ? -1 : 1);

            JumpToTargetIndex(targetIndex);
        }

        public void JumpToPreviousIndex()
        {
            if (_isInTransition)
            {
                return;
            }

            var targetIndex = Index + (_invertIndexHorizontal ? 1 : -1);

            JumpToTargetIndex(targetIndex);
        }

        /// <summary>
        /// Uses the left mouse button in screen pixels. A press over blocking UI still records the
        /// press point but does not call HandleDragBegin.
        /// </summary>
        private void HandleEditorInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPosition = _inputDownPosition = Input.mousePosition;
                if (_checkOnUIObject && IsPointerOverUIObject())
                {
                    return;
                }

                HandleDragBegin();
            }
            else if (Input.GetMouseButton(0))
            {
                _inputPosition = Input.mousePosition;
                HandleDrag();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _inputPosition = Input.mousePosition;
                HandleDragEnd();
            }
        }

        private void HandleTouchInput()
        {
            if (Input.touchCount == 0)
            {
                return;
            }

            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                _inputPosition = _inputDownPosition = touch.position;
                if (_checkOnUIObject && IsPointerOverUIObject())
                {
                    return;
                }

                HandleDragBegin();
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                _inputPosition = touch.position;
                HandleDrag();
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                _inputPosition = touch.position;
                HandleDragEnd();
            }
        }

        private void HandleDragBegin()
        {
            _isDownProcessed = true;
            _indexDelta = 0;
        }

        /// <summary>
        /// Position is the resting position of the index where the drag started, plus the pointer
        /// delta times the input coefficient. With width 100, a drag from index 1 and a 60-pixel
        /// move right with coefficient 1, it is 100 + 60 = 160.
        /// </summary>
        private void HandleDrag()
        {
            if (!_isDownProcessed)
            {
                return;
            }

            if (!IsProcessHorizontalValid)
            {
                return;
            }

            HorizontalPosition = (Index - _indexDelta) * ElementWidth * HorizontalIndexCoefficient +
                                 HorizontalPositionDelta * _inputCoefficient;

            // At the first or last index, the position may go at most one clamp-coefficient width
            // past the row. With width 100, 3 elements and coefficient 1, the range is -100 to
            // 300. Multiplying by the index coefficient before and after lets the same range serve
            // inverted order.
            if (Index == 0 || Index == _elementsCount - 1)
            {
                HorizontalPosition = Mathf.Clamp(HorizontalPosition * HorizontalIndexCoefficient,
                                                 -ElementWidth * _clampCoefficient,
                                                 ElementWidth * (_elementsCount - 1) +
                                                 ElementWidth * _clampCoefficient) * HorizontalIndexCoefficient;
            }

            if (_immediateIndexChange)
            {
                AssignTargetIndexToIndex();
            }
        }

        /// <summary>
        /// The swipe direction comes from the pointer delta after drag inversion, not from the
        /// index change. Without immediate index change, the index is taken from the release
        /// position here, and then the position snaps to it.
        /// </summary>
        private void HandleDragEnd()
        {
            if (!_isDownProcessed)
            {
                return;
            }

            if (!IsProcessHorizontalValid)
            {
                return;
            }

            TriggerOnSwipe(HorizontalPositionDelta);

            if (!_immediateIndexChange)
            {
                AssignTargetIndexToIndex();
            }

            HandleSnap(TargetIndex);
            _isDownProcessed = false;
        }

        private void HandleSnap(int toIndex)
        {
            JumpToTargetIndex(toIndex);
        }

        /// <summary>
        /// A zero delta is reported as a left swipe.
        /// </summary>
        private void TriggerOnSwipe(float horizontalPositionDelta)
        {
            if (horizontalPositionDelta > 0)
            {
                OnSwipeRight?.Invoke();
            }
            else
            {
                OnSwipeLeft?.Invoke();
            }
        }

        /// <summary>
        /// Records how many steps the index moved so HandleDrag keeps measuring from the drag's
        /// starting index. Going from 1 to 2 adds 1 to _indexDelta.
        /// </summary>
        private void AssignTargetIndexToIndex()
        {
            if (Index != TargetIndex)
            {
                _indexDelta += (TargetIndex - Index);
                Index = TargetIndex;
            }
        }

        /// <summary>
        /// Replaces the debug markers with a sphere at each element's resting position and a cube
        /// that Update moves to the current position.
        /// </summary>
        private void InstantiateDebugObjects()
        {
            foreach (var item in _debugIndexGameObjects)
            {
                Destroy(item);
            }

            for (int i = 0; i < _elementsCount; i++)
            {
                var item = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                item.transform.SetParent(gameObject.transform);
                item.transform.localPosition = new Vector3(i * ElementWidth * HorizontalIndexCoefficient, 0f, 0f);
                _debugIndexGameObjects.Add(item);
            }

            if (_debugIndicatorGameObject != null)
            {
                Destroy(_debugIndicatorGameObject);
            }

            _debugIndicatorGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
            _debugIndicatorGameObject.transform.SetParent(gameObject.transform);
        }

        /// <summary>
        /// Raycasts all UI under the mouse position and discards hits on objects with an
        /// IClickHandler, so those elements still let a drag start.
        /// </summary>
        private static bool IsPointerOverUIObject()
        {
            var eventDataCurrentPosition = new PointerEventData(EventSystem.current)
                                           {
                                               position = new Vector2(Input.mousePosition.x, Input.mousePosition.y)
                                           };
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            results.RemoveAll(x => x.gameObject.GetComponent<IClickHandler>() != null);
            return results.Count > 0;
        }
    }
}
